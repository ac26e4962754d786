using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using kgcorlib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace garnero
{
    /// <summary>
    /// As a MonoBehaviour, the instance commands need a component of this class on a GameObject,
    /// while the static ones need none; Instantiate, Destroy, FindObjectsOfType, DontDestroyOnLoad
    /// and print come unqualified from the base classes.
    /// </summary>
    public class PoseModCommands : MonoBehaviour
    {
        /// <summary>
        /// Written by oneframe, by wait on its first call and by the move and smooth commands, but
        /// never read anywhere in this class.
        /// </summary>
        public bool _OneFrame;
        /// <summary>
        /// Set true by each timed command while it is unfinished and false once its time, distance
        /// or angle is reached; wait also reads it to tell its first call apart from the calls that
        /// follow.
        /// </summary>
        public bool _HoldFrame;
        /// <summary>
        /// The current edit target, set by seteditobject and its aliases, by findtransformat and
        /// objposition, or to kg_PoseMod2.EditCharacter; reftexture acts on it, so it needs to be
        /// set before that command runs.
        /// </summary>
        public GameObject EditObj = null!;
        /// <summary>
        /// Seconds gathered by wait, refmovevector3 and refmovesomething, added one frame's
        /// deltaTime per call and set back to 0 whenever one of them finishes.
        /// </summary>
        private float _Timer;
        /// <summary>
        /// Bundle opened by assetbundle__createfromfile, read by assetbundle__loadasync and
        /// released by assetbundle__unload.
        /// </summary>
        public AssetBundle _Bundle = null!;
        /// <summary>
        /// Prefab loaded from _Bundle; newasset, newasset2 and skinmeshchange all read it, so an
        /// asset must be loaded before any of them runs.
        /// </summary>
        public GameObject _NewAsset = null!;
        /// <summary>
        /// The newest instance made by newasset or newasset2; earlier instances stay in the scene
        /// but lose this reference.
        /// </summary>
        public GameObject _AssetsObj = null!;
        /// <summary>
        /// Texture slot 1, filled by opentexture or replaced by mergetex, and applied by texture
        /// and subtextures.
        /// </summary>
        public Texture2D _Tex = null!;
        /// <summary>
        /// Texture slot 2, filled by opentexture2; its only reader is mergetex.
        /// </summary>
        public Texture2D _Tex2 = null!;
        /// <summary>
        /// Screen rectangle set by setimagesize and used by displayimagefromsize; until
        /// setimagesize runs it is the default Rect with zero width and height.
        /// </summary>
        Rect ImageRect;
        /// <summary>
        /// File request opened by openwww; waitforwww__mmm polls it, audiosource__clip__towww takes
        /// its clip and disposewww releases it.
        /// </summary>
        private WWW _www = null!;
        /// <summary>
        /// The AudioSource most recently added by addtothing__audiosource; every audiosource__
        /// command acts on this one only.
        /// </summary>
        private AudioSource _audioSource = null!;
        public void _test()
        {
            // Sets Generic.Player's world position to the fixed point (5, 5, 5).
            Generic.Player.transform.position = new Vector3(5, 5, 5);
        }
        /// <summary>
        /// Static wrapper over MonoBehaviour.print, which writes the text to the Unity log like
        /// Debug.Log.
        /// </summary>
        public static void log(string text)
        {
            print(text);
        }
        //------------------------------------------------------------------------------------------------------------------
        // PLAYER
        //------------------------------------------------------------------------------------------------------------------

        //MOVEMENT FRAMES
        /// <summary>
        /// While True every following command runs in a single frame, while False it runs one command per frame.
        /// </summary>
        [CommandDescriptionAttribute("While True every following command runs in a single frame, while False it runs one command per frame.")]
        public void oneframe(bool value)
        {
            _OneFrame = value;
        }
        /// <summary>
        /// Sets if it runs the same command again.
        /// </summary>
        [CommandDescriptionAttribute("Sets if it runs the same command again.")]
        public void holdframe(bool value)
        {
            _HoldFrame = value;
        }
        /// <summary>
        /// Waits a number of seconds before continuing to the next command.
        /// </summary>
        [CommandDescriptionAttribute("Waits a number of seconds before continuing to the next command.")]
        public void wait(float value)
        {
            // The first call, seen by _HoldFrame still being false, only starts the wait: it
            // holds, leaves one-frame mode and zeroes _Timer, and that frame's time is not
            // counted.
            if (!_HoldFrame)
            {
                _HoldFrame = true;
                _OneFrame = false;
                _Timer = 0;
                return;
            }
            // _Timer is shared with the move commands, so only one timed command should be in
            // progress at a time.
            _Timer += Time.deltaTime;
            // Later calls add each frame's time until value is reached. Example: value 2 at 60
            // frames per second ends after about 120 further calls; a value of 0 or less ends on
            // the second call, because any added time already meets it.
            if (_Timer >= value)
            {
                // Releasing the hold and zeroing _Timer leaves both ready for the next timed
                // command, which counts from 0.
                _HoldFrame = false;
                _Timer = 0;
            }
        }

        //OBJECT COMMANDS
        /// <summary>
        /// Activates or Deactivates an object.
        /// </summary>
        [CommandDescriptionAttribute("Activates or Deactivates an object.")]
        public static void activate(GameObject obj, bool value)
        {
            obj.SetActive(value);
        }
        /// <summary>
        /// Changes the position of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the position of an object.")]
        public static void refposition(GameObject obj, float x, float y, float z)
        {
            // Sets the world position, so a parented object ends up at these coordinates whatever
            // its parent's transform is.
            obj.transform.position = new Vector3(x, y, z);
        }
        /// <summary>
        /// Changes the position of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the position of an object.")]
        public static void refposition(GameObject obj, Vector3 value)
        {
            obj.transform.position = value;
        }
        /// <summary>
        /// Changes the rotation of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object.")]
        public static void refrotation(GameObject obj, float x, float y, float z)
        {
            // refrotation and refrotation3 do the same thing; both refrotation overloads forward
            // to refrotation3, which sets world Euler angles.
            refrotation3(obj, new Vector3(x, y, z));
        }
        /// <summary>
        /// Changes the rotation of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object.")]
        public static void refrotation(GameObject obj, Vector3 value)
        {
            refrotation3(obj, value);
        }
        /// <summary>
        /// Changes the rotation of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object.")]
        public static void refrotation3(GameObject obj, float x, float y, float z)
        {
            // Euler angles are in degrees and Unity turns them into a rotation, so reading
            // eulerAngles back can give different but equal angles; -90 reads back as 270.
            obj.transform.eulerAngles = new Vector3(x, y, z);
        }
        /// <summary>
        /// Changes the rotation of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object.")]
        public static void refrotation3(GameObject obj, Vector3 value)
        {
            obj.transform.eulerAngles = value;
        }
        //SCALE
        /// <summary>
        /// Changes the size of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the size of an object.")]
        public static void refscale(GameObject obj, float x, float y, float z)
        {
            // Scale is always local here: a parent's scale still multiplies it, so the world size
            // matches these numbers only under an unscaled parent.
            obj.transform.localScale = new Vector3(x, y, z);
        }
        /// <summary>
        /// Changes the size of an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the size of an object.")]
        public static void refscale(GameObject obj, Vector3 value)
        {
            obj.transform.localScale = value;
        }
        /// <summary>
        /// Same as refscale, which already writes localScale.
        /// </summary>
        public static void reflocalscale(GameObject obj, Vector3 value)
        {
            refscale(obj, value);
        }

        //LOCAL TRANFORMS
        /// <summary>
        /// Changes the position of an object relative to the parent object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the position of an object relative to the parent object.")]
        public static void reflocalposition(GameObject obj, float x, float y, float z)
        {
            // Relative to the parent; for an object with no parent this equals the world position.
            obj.transform.localPosition = new Vector3(x, y, z);
        }
        /// <summary>
        /// Changes the position of an object relative to the parent object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the position of an object relative to the parent object.")]
        public static void reflocalposition(GameObject obj, Vector3 value)
        {
            obj.transform.localPosition = value;
        }
        /// <summary>
        /// Changes the rotation of an object relative to the parent object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object relative to the parent object.")]
        public static void reflocalrotation(GameObject obj, float x, float y, float z)
        {
            // Relative to the parent's rotation; for an object with no parent this equals the
            // world rotation.
            obj.transform.localEulerAngles = new Vector3(x, y, z);
        }
        /// <summary>
        /// Changes the rotation of an object relative to the parent object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object relative to the parent object.")]
        public static void reflocalrotation(GameObject obj, Vector3 value)
        {
            obj.transform.localEulerAngles = value;
        }
        /// <summary>
        /// Changes the rotation of an object relative to the parent object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object relative to the parent object.")]
        public static void reflocalrotation3(GameObject obj, float x, float y, float z)
        {
            // Alias of reflocalrotation; both overloads forward to it.
            reflocalrotation(obj, x, y, z);
        }
        public static void reflocalrotation3(GameObject obj, Vector3 value)
        {
            reflocalrotation(obj, value);
        }

        //OBJECT INTERACTION
        /// <summary>
        /// Changes the position of an object to the same of another object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the position of an object to the same of another object.")]
        public static void refpositionref(GameObject obj1, GameObject obj2)
        {
            // Copies the world position, so obj1 sits exactly on obj2 even when the two have
            // different parents.
            obj1.transform.position = obj2.transform.position;
        }
        /// <summary>
        /// Changes the rotation of an object to the same of another object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the rotation of an object to the same of another object.")]
        public static void refrotationref(GameObject obj1, GameObject obj2)
        {
            // Copies the world rotation through Euler angles, so obj1 faces the same way as obj2
            // whatever their parents.
            obj1.transform.eulerAngles = obj2.transform.eulerAngles;
        }
        /// <summary>
        /// Changes the size of an object to the same of another object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the size of an object to the same of another object.")]
        public static void refscaleref(GameObject obj1, GameObject obj2)
        {
            // Only local scale is copied, so obj1 looks the same size as obj2 only when both
            // parents carry the same scale.
            obj1.transform.localScale = obj2.transform.localScale;
        }
        /// <summary>
        /// Changes the local position of an object to the same of another object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the local position of an object to the same of another object.")]
        public static void reflocalpositionref(GameObject obj1, GameObject obj2)
        {
            // Local values are copied, so the world result matches obj2 only when both objects
            // share a parent or their parents line up.
            obj1.transform.localPosition = obj2.transform.localPosition;
        }
        /// <summary>
        /// Changes the local rotation of an object to the same of another object.
        /// </summary>
        [CommandDescriptionAttribute("Changes the local rotation of an object to the same of another object.")]
        public static void reflocalrotationref(GameObject obj1, GameObject obj2)
        {
            obj1.transform.localEulerAngles = obj2.transform.localEulerAngles;
        }
        /// <summary>
        /// Copies from obj1's children to obj2's: for each direct child of obj1, every direct child
        /// of obj2 with the same name takes its world position. Only one level is matched,
        /// grandchildren are not searched, and when obj1 has two children of one name the later one
        /// in order wins.
        /// </summary>
        public static void refpositionchildsref(GameObject obj1, GameObject obj2)
        {
            foreach (Transform transform in obj1.transform)
            {
                foreach (Transform bodypart in obj2.transform)
                {
                    if (transform.name == bodypart.name)
                        bodypart.position = transform.position;
                }
            }
        }
        /// <summary>
        /// Same one-level name matching as refpositionchildsref, copying world rotation from obj1's
        /// children to obj2's.
        /// </summary>
        public static void refrotationchildsref(GameObject obj1, GameObject obj2)
        {
            foreach (Transform transform in obj1.transform)
            {
                foreach (Transform bodypart in obj2.transform)
                {
                    if (transform.name == bodypart.name)
                        bodypart.rotation = transform.rotation;
                }
            }
        }
        /// <summary>
        /// Same one-level name matching, copying local scale, so the visible size matches only
        /// where the two parents have equal scale.
        /// </summary>
        public static void refscalechildsref(GameObject obj1, GameObject obj2)
        {
            foreach (Transform transform in obj1.transform)
            {
                foreach (Transform bodypart in obj2.transform)
                {
                    if (transform.name == bodypart.name)
                        bodypart.localScale = transform.localScale;
                }
            }
        }
        /// <summary>
        /// Deletes all objects in a scene.
        /// </summary>
        [CommandDescriptionAttribute("Deletes all objects in a scene.")]
        public void deleteall()
        {
            // Resources.FindObjectsOfTypeAll also returns inactive objects and loaded objects
            // outside the scene, so the list is wider than FindObjectsOfType's.
            GameObject[] objects = Resources.FindObjectsOfTypeAll<GameObject>();
            foreach (GameObject gameObject in objects)
            {
                // An object survives if it carries any one of the three components. Destroy also
                // removes a destroyed object's children, so such a component is kept only if none
                // of its ancestors is destroyed; the removal itself happens at the end of the
                // frame.
                if (gameObject.GetComponent<kg_CutsceneModule2>() == null && gameObject.GetComponent<kg_PoseMod2>() == null && gameObject.GetComponent<kg_PoseModMenu>() == null)
                    Destroy(gameObject);
            }
        }

        //MISC
        /// <summary>
        /// Replaces the skybox material with one from another object.
        /// </summary>
        [CommandDescriptionAttribute("Replaces the skybox material with one from another object.")]
        public void replaceskybox(GameObject obj)
        {
            // Renderer.material hands out obj's own copy of its first material, and the skybox
            // then shares that copy, so later changes to obj's material show on the sky as well.
            RenderSettings.skybox = obj.GetComponent<Renderer>().material;
        }
        public void updateoffscreen(GameObject obj, bool val)
        {
            // GetComponent looks only at obj itself, not its children as most commands here do.
            // With true, the skinned mesh keeps animating and updating its bounds while off
            // screen.
            obj.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = val;
        }
        /// <summary>
        /// Moves an object in a direction.
        /// </summary>
        [CommandDescriptionAttribute("Moves an object in a direction.")]
        public void refmovevector3(GameObject obj, float time, float speed, float x, float y, float z)
        {
            // Packs the three numbers into a Vector3 and forwards to the overload below.
            refmovevector3(obj, time, speed, new Vector3(x, y, z));
        }
        /// <summary>
        /// Moves an object in a direction.
        /// </summary>
        [CommandDescriptionAttribute("Moves an object in a direction.")]
        public void refmovevector3(GameObject obj, float time, float speed, Vector3 location)
        {
            // Meant to be called once per frame until done: each call holds, adds the frame time
            // to _Timer and moves the first CharacterController under obj, which slides against
            // colliders instead of passing through them.
            oneframe(false);
            holdframe(true);
            _Timer += Time.deltaTime;
            // Move takes a displacement, not a velocity. Example: location (1, 0, 0), speed 2 and
            // 0.02 s frames move 0.04 units per call, 2 units per second. location is not
            // normalized, so its length scales the speed.
            obj.GetComponentInChildren<CharacterController>().Move(location * speed * Time.deltaTime);
            // A strict test, so motion goes on for the frame that passes time; with time 0 the
            // first call moves once and then ends.
            if (_Timer > time)
            {
                _Timer = 0;
                holdframe(false);
            }

        }
        /// <summary>
        /// Moves an object in direction of another object.
        /// </summary>
        [CommandDescriptionAttribute("Moves an object in direction of another object.")]
        public void refmovesomething(GameObject obj1, GameObject obj2, float time, float speed)
        {
            oneframe(false);
            holdframe(true);
            _Timer += Time.deltaTime;
            // The move is along the direction from obj1 to obj2, times speed and frame time.
            obj1.GetComponentInChildren<CharacterController>().Move((obj2.transform.position - obj1.transform.position).normalized * speed * Time.deltaTime);
            // Ends only on time, not on arrival: when obj1 reaches obj2 the difference is zero,
            // normalized gives zero, so the controller stops moving but the hold lasts until time
            // passes.
            if (_Timer > time)
            {
                _Timer = 0;
                holdframe(false);
            }

        }

        /// <summary>
        /// Finds an object an a location and places it somewhere else.
        /// </summary>
        [CommandDescriptionAttribute("Finds an object an a location and places it somewhere else.")]
        public void objposition(Vector3 pos, Vector3 newPos)
        {
            // The default search radius is 0.001 units, so the object has to sit practically
            // exactly at pos.
            objposition(pos, newPos, 0.001f);
        }
        /// <summary>
        /// Finds an object an a location and places it somewhere else.
        /// </summary>
        [CommandDescriptionAttribute("Finds an object an a location and places it somewhere else.")]
        public void objposition(Vector3 pos, Vector3 newPos, float distance)
        {
            // When the search finds nothing, nothing moves and EditObj keeps its previous value.
            var previous = EditObj;
            // Cleared first so the test below can tell whether findtransformat found anything,
            // because findtransformat assigns only on a hit.
            EditObj = null!;
            findtransformat(pos, distance);
            if (EditObj != null)
                EditObj.transform.position = newPos;
            else
                EditObj = previous;
        }
        //Finding And Editing By Transform
        /// <summary>
        /// Sets an object as the EditObject of the current cutscene.
        /// </summary>
        [CommandDescriptionAttribute("Sets an object as the EditObject of the current cutscene.")]
        public void seteditobject(GameObject obj)
        {
            EditObj = obj;
        }
        /// <summary>
        /// editobject, seteditobj and findtransform are aliases that all go through seteditobject,
        /// so any change to how the target is set belongs there.
        /// </summary>
        public void editobject(GameObject obj)
        {
            seteditobject(obj);
        }
        public void seteditobj(GameObject obj)
        {
            seteditobject(obj);
        }
        public void findtransform(GameObject obj)
        {
            seteditobject(obj);
        }
        public void findtransformat(Vector3 location, float distance)
        {
            // FindObjectsOfType returns only active objects, so inactive ones are never chosen.
            GameObject[] objects = (GameObject[])FindObjectsOfType(typeof(GameObject));
            foreach (GameObject gameObject in objects)
            {
                // Strictly closer than distance, so a distance of 0 or less never matches. The
                // first hit in the array wins and the loop stops; Unity sets no order for this
                // array, so with several objects in range the chosen one is not fixed.
                if (Vector3.Distance(gameObject.transform.position, location) < distance)
                {
                    seteditobject(gameObject);
                    break;
                }
            }
        }
        /// <summary>
        /// Sets the EditCharacter as the EditObject of the current cutscene.
        /// </summary>
        [CommandDescriptionAttribute("Sets the EditCharacter as the EditObject of the current cutscene.")]
        public void seteditobjecttoeditcharacter()
        {
            // Copies kg_PoseMod2.EditCharacter into EditObj, replacing any earlier target.
            EditObj = kg_PoseMod2.EditCharacter;
        }

        //COMPONENTS
        public static void addcomponent(GameObject obj, string component)
        {
            kgcorlib.kgcorlib.AddComponent(obj, component);
        }
        /// <summary>
        /// Returns the bundle instead of storing it in _Bundle, for callers that keep their own
        /// reference; AssetBundle.LoadFromFile returns null when the file cannot be loaded.
        /// </summary>
        public AssetBundle _assetbundle__createfromfile(string filename)
        {
            string file = Generic.GetFile(filename);
            return AssetBundle.LoadFromFile(file);
        }
        /// <summary>
        /// Opens a bundle file.
        /// </summary>
        [CommandDescriptionAttribute("Opens a bundle file.")]
        public void assetbundle__createfromfile(string filename)
        {
            string file = Generic.GetFile(filename);
            // The new bundle replaces the reference in _Bundle; Unity will not load the same
            // bundle file twice while it is loaded, so reopening it needs assetbundle__unload in
            // between.
            _Bundle = AssetBundle.LoadFromFile(file);
        }
        public static GameObject _assetbundle__loadasync(AssetBundle obj, string assetname)
        {
            // Reading .asset before the request finishes makes Unity finish the load at once, so
            // the object comes back in the same call; a missing name or an asset that is not a
            // GameObject gives null through the as cast.
            return obj.LoadAssetAsync(assetname).asset as GameObject;
        }
        /// <summary>
        /// Loads an asset from the opened bundle file.
        /// </summary>
        [CommandDescriptionAttribute("Loads an asset from the opened bundle file.")]
        public void assetbundle__loadasync(string assetname)
        {
            // The loaded prefab goes into _NewAsset, ready for newasset, newasset2 or
            // skinmeshchange.
            _NewAsset = _assetbundle__loadasync(_Bundle, assetname);
        }
        /// <summary>
        /// Closes the opened bundle file.
        /// </summary>
        [CommandDescriptionAttribute("Closes the opened bundle file.")]
        public void assetbundle__unload()
        {
            // With false, the bundle's data is released but objects already loaded from it stay,
            // so _NewAsset and its instances keep working; loading more assets needs a fresh
            // assetbundle__createfromfile.
            _Bundle.Unload(false);
        }
        /// <summary>
        /// Creates an object with the loaded asset.
        /// </summary>
        [CommandDescriptionAttribute("Creates an object with the loaded asset.")]
        public void newasset(string assetname)
        {
            // Places a copy of _NewAsset at the origin with no rotation; renaming it drops Unity's
            // "(Clone)" suffix, so later name-based commands find it by assetname.
            _AssetsObj = Instantiate(_NewAsset, Vector3.zero, Quaternion.identity);
            _AssetsObj.name = assetname;
        }
        public void newasset2(string assetname, float px, float py, float pz, float rx, float ry, float rz)
        {
            newasset2(assetname, new Vector3(px, py, pz), new Vector3(rx, ry, rz));
        }
        public void newasset2(string assetname, Vector3 pos, Vector3 rot)
        {
            // rot is read as Euler angles in degrees, the same way refrotation3 reads them.
            _AssetsObj = Instantiate(_NewAsset, pos, Quaternion.Euler(rot));
            _AssetsObj.name = assetname;
        }
        public void skinmeshchange()
        {
            // Only the mesh is replaced, taken from the first active SkinnedMeshRenderer under
            // _NewAsset; everything else on Generic.Player.renderer stays as it was.
            Generic.Player.renderer.sharedMesh = _NewAsset.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;
        }
        public void skinmeshchange2(GameObject obj)
        {
            // Same as skinmeshchange, but the mesh comes from obj rather than from _NewAsset.
            Generic.Player.renderer.sharedMesh = obj.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;
        }

        //TEXTURE
        /// <summary>
        /// Opens a texture file.
        /// </summary>
        [CommandDescriptionAttribute("Opens a texture file.")]
        public void opentexture(string name)
        {
            // Each call makes a new Texture2D, so materials already given the previous _Tex keep
            // showing it.
            _Tex = new Texture2D(0, 0);
            var file = Generic.GetFile(name);
            kgcorlib.kgcorlib.LoadImage(_Tex, file);
        }
        /// <summary>
        /// Opens a texture file into slot 2.
        /// </summary>
        [CommandDescriptionAttribute("Opens a texture file into slot 2.")]
        public void opentexture2(string name)
        {
            // Fills slot 2 the same way, again as a new Texture2D on each call.
            _Tex2 = new Texture2D(0, 0);
            var file = Generic.GetFile(name);
            kgcorlib.kgcorlib.LoadImage(_Tex2, file);
        }
        /// <summary>
        /// Changes the texture of an object with the openeed texture.
        /// </summary>
        [CommandDescriptionAttribute("Changes the texture of an object with the openeed texture.")]
        public void texture(int material, GameObject obj)
        {
            // Uses the first active Renderer in obj or its children. Reading .materials gives this
            // renderer its own copies, so other objects sharing the material are untouched; an
            // index past the material count throws IndexOutOfRangeException.
            obj.GetComponentInChildren<Renderer>(false).materials[material].mainTexture = _Tex;
        }
        public void texture2(int material, GameObject obj)
        {
            // texture2 and texture3 are aliases of texture and apply the same slot 1 texture.
            texture(material, obj);
        }
        public void texture3(int material, GameObject obj)
        {
            texture(material, obj);
        }
        public void subtextures(string name, int material)
        {
            // Only active objects are searched, matched by exact name.
            GameObject[] objects = (GameObject[])FindObjectsOfType(typeof(GameObject));
            foreach (GameObject gameObject in objects)
            {
                // The empty catch skips objects with no Renderer or too few materials, so such
                // failures pass silently and the remaining objects are still handled.
                try
                {
                    if (gameObject.name == name)
                        gameObject.GetComponentInChildren<Renderer>().materials[material].mainTexture = _Tex;
                }
                catch
                {

                }
            }
        }
        public void subtextures2(string name, int material)
        {
            subtextures(name, material);
        }
        /// <summary>
        /// Merges the first and second texture slots into 1 single texture.
        /// </summary>
        [CommandDescriptionAttribute("Merges the first and second texture slots into 1 single texture.")]
        public void mergetex()
        {
            // The merged result replaces slot 1, and _Tex2 is left as it was.
            _Tex = kg_PoseMod2.MergeTextures(_Tex, _Tex2);
        }
        /// <summary>
        /// Opens a texture file and textures an object.
        /// </summary>
        [CommandDescriptionAttribute("Opens a texture file and textures an object.")]
        public void reftexture(int material, string filename)
        {
            // Finds or adds a pm_TextureModule, so each edited object keeps one Tex0 that later
            // calls reuse.
            var textureModule = EditObj.GetComponent<pm_TextureModule>() ?? EditObj.AddComponent<pm_TextureModule>();
            var file = Generic.GetFile(filename);
            // The same Tex0 is passed to kgcorlib.LoadImage on every call and then assigned, so
            // every material given it by earlier calls holds that same object.
            kgcorlib.kgcorlib.LoadImage(textureModule.Tex0, file);
            // Unlike texture, this targets the first active SkinnedMeshRenderer under EditObj.
            EditObj.GetComponentInChildren<SkinnedMeshRenderer>().materials[material].mainTexture = textureModule.Tex0;
        }
        /// <summary>
        /// Gives each object one texture that reftexture reuses.
        /// </summary>
        public class pm_TextureModule : MonoBehaviour
        {
            public Texture2D Tex0 = null!;
            private void Awake()
            {
                // AddComponent runs Awake at once only when the GameObject is active; on an
                // inactive object Tex0 is still null when reftexture uses it.
                Tex0 = new Texture2D(0, 0);
            }
        }

        //NEW OBJECTS
        /// <summary>
        /// Creates a new empty object.
        /// </summary>
        [CommandDescriptionAttribute("Creates a new empty object.")]
        public static void newempty(string name, Vector3 position)
        {
            // The new object starts at the origin of the active scene and is then moved to
            // position in world space.
            refposition(new GameObject(name), position);
        }
        /// <summary>
        /// Creates a new empty object.
        /// </summary>
        [CommandDescriptionAttribute("Creates a new empty object.")]
        public static void newempty(string name, Vector3 position, Vector3 rotation)
        {
            // Position and rotation are both world values, with rotation as Euler degrees.
            var empty = new GameObject(name);
            refposition(empty, position);
            refrotation3(empty, rotation);
        }
        //MISCELLANEOUS
        public static void flycamera(bool value)
        {
            // Copies value into kg_PoseMod2.FlyWithCamera.
            kg_PoseMod2.FlyWithCamera = value;
        }
        public static void screenshot()
        {
            Generic.ScreenShot();
        }
        /// <summary>
        /// Changes render layer an object.
        /// </summary>
        [CommandDescriptionAttribute("Changes render layer an object.")]
        public static void setlayer(GameObject obj, int number)
        {
            // Only obj's own layer changes and its children keep theirs; Unity accepts layers 0 to
            // 31 only.
            obj.layer = number;
        }

        //MODELS
        public static void attachskinnedmesh(GameObject obj, GameObject target)
        {
            // Both lists include inactive objects and start with the root itself, followed by its
            // descendants in hierarchy order.
            var joints = obj.GetComponentsInChildren<Transform>(true);
            var targetJoints = target.GetComponentsInChildren<Transform>(true);
            for (int j = 0; j < joints.Length; j++)
            {
                // Joints whose names start with ignore_ are never reparented.
                if (!joints[j].name.StartsWith("ignore_"))
                {
                    for (int t = 0; t < targetJoints.Length; t++)
                    {
                        try
                        {
                            // A joint is reparented under each same-named target in turn, so with
                            // duplicate target names it ends under the last one. joints was
                            // gathered before any change, so moving one joint does not alter which
                            // others are visited.
                            if (joints[j].name == targetJoints[t].name)
                            {
                                // With false the local transform is kept through the reparent;
                                // position and rotation are then zeroed, snapping the joint onto
                                // the target joint while its local scale stays as it was.
                                joints[j].SetParent(targetJoints[t], false);
                                joints[j].localEulerAngles = Vector3.zero;
                                joints[j].localPosition = Vector3.zero;
                            }
                        }
                        catch { }
                    }
                }
            }
        }
        public static void attachskinnedmeshwithprefix(GameObject obj, GameObject target, string prefix)
        {
            var joints = obj.GetComponentsInChildren<Transform>(true);
            var targetJoints = target.GetComponentsInChildren<Transform>(true);
            for (int j = 0; j < joints.Length; j++)
            {
                if (!joints[j].name.StartsWith("ignore_"))
                {
                    for (int t = 0; t < targetJoints.Length; t++)
                    {
                        try
                        {
                            if (joints[j].name == targetJoints[t].name)
                            {
                                joints[j].SetParent(targetJoints[t], false);
                                // The rename happens inside the loop, so a matched joint is
                                // compared with later targets under its new name. Example: prefix
                                // m_ turns Hip into m_Hip, which then matches only targets already
                                // named m_Hip.
                                joints[j].name = prefix + joints[j].name;
                                joints[j].localEulerAngles = Vector3.zero;
                                joints[j].localPosition = Vector3.zero;
                            }
                        }
                        catch { }
                    }
                }
            }
        }
        public static void modelattacher(GameObject obj, GameObject target)
        {
            // Alias of attachskinnedmesh.
            attachskinnedmesh(obj, target);
        }
        public static void savechilds(string filename, GameObject obj)
        {
            // Active objects only, obj itself first, then its descendants in hierarchy order.
            var joints = obj.GetComponentsInChildren<Transform>();
            foreach (Transform joint in joints)
            {
                // Appends rather than overwrites, one name per line with CRLF endings, so running
                // it twice lists everything twice; the file is opened and closed once per name.
                File.AppendAllText(Generic.GetFile(filename), joint.name + "\r\n");
            }
        }
        public static void saveparents(string filename, GameObject obj)
        {
            // GetComponentsInParent walks from obj up to the root, so the file lists obj first and
            // the top ancestor last.
            var joints = obj.GetComponentsInParent<Transform>();
            foreach (Transform joint in joints)
            {
                File.AppendAllText(Generic.GetFile(filename), joint.name + "\r\n");
            }
        }

        //ANIMATIONS
        public static void anim__play(GameObject obj, string anim)
        {
            // Plays the named clip on the first active Animation component under obj; by default
            // this stops the other clips on the same layer.
            obj.GetComponentInChildren<Animation>().Play(anim);
        }
        public static void anim__stop(GameObject obj)
        {
            obj.GetComponentInChildren<Animation>().Stop();
        }
        public static void anim__crossfade(GameObject obj, string anim)
        {
            // CrossFade blends over 0.3 seconds by default, fading the named clip in and the
            // others out.
            obj.GetComponentInChildren<Animation>().CrossFade(anim);
        }
        public static void anim__speed(GameObject obj, string anim, float value)
        {
            // The indexer looks up the AnimationState by clip name and gives null for an unknown
            // name.
            obj.GetComponentInChildren<Animation>()[anim].speed = value;
        }
        public static void anim__loop(GameObject obj, string anim, bool value)
        {
            // True loops the clip and false plays it once; no other wrap mode can be chosen here.
            obj.GetComponentInChildren<Animation>()[anim].wrapMode = value ? WrapMode.Loop : WrapMode.Once;
        }
        public static void anim__weight(GameObject obj, string anim, float value)
        {
            obj.GetComponentInChildren<Animation>()[anim].weight = value;
        }
        public static void anim__setname(GameObject obj, string anim, string value)
        {
            obj.GetComponentInChildren<Animation>()[anim].name = value;
        }
        /// <summary>
        /// refexistinganimation and objectanimation commands are aliases of the matching anim__
        /// commands.
        /// </summary>
        public static void refexistinganimationstop(GameObject obj)
        {
            anim__stop(obj);
        }
        public static void refexistinganimationplay(GameObject obj, string anim)
        {
            anim__play(obj, anim);
        }
        public static void refexistinganimationcrossfade(GameObject obj, string anim)
        {
            anim__crossfade(obj, anim);
        }
        public static void objectanimationplay(GameObject obj, string anim)
        {
            anim__play(obj, anim);
        }
        public static void objectanimationcrossfade(GameObject obj, string anim)
        {
            anim__crossfade(obj, anim);
        }
        public static void listallobjectanims(GameObject obj)
        {
            Animation anim = obj.GetComponentInChildren<Animation>();
            // The array is sized by GetClipCount and filled in enumeration order, one state name
            // per line.
            string[] animList = new string[anim.GetClipCount()];
            int i = 0;
            foreach (AnimationState state in anim)
                animList[i++] = state.name;
            // Written to streamingAssetsPath as "<object name> Animations.txt", replacing any
            // earlier file of that name.
            File.WriteAllLines(Application.streamingAssetsPath + "/" + obj.name + " Animations.txt", animList);
        }
        //MISC
        public static void shape(GameObject obj, string shape, float value)
        {
            kgcorlib.kgcorlib.SetShape(obj, shape, value);
        }
        public static void invokemethodex(string filename, string typename, string membername, string args)
        {
            try
            {
                var file = kg_PoseMod2.Dir_PoseMod + "Plugins/" + filename;
                // Checked before loading: a filename climbing out of Plugins, such as one with
                // ../, throws, and the catch below handles that like any other failure.
                EnsureInsideFolder(kg_PoseMod2.Dir_PoseMod + "Plugins/", file);
                var assembly = Assembly.LoadFile(file);
                var type = assembly.GetType(typename);
                type.InvokeMember(membername, BindingFlags.InvokeMethod, null, null, new object[]
                {
                    args
                });
            }
            catch (Exception e)
            {
                // Every failure lands here, including a missing type, since GetType returns null;
                // the exception text is written to CutsceneError.txt only when the
                // EnableCutscenePluginDebug preference is 1, otherwise it is dropped.
                if (PlayerPrefs.GetInt("EnableCutscenePluginDebug") == 1)
                {
                    File.WriteAllText(kg_PoseMod2.Dir_PoseMod + "CutsceneError.txt", e.ToString());
                }
            }
        }

        private static void EnsureInsideFolder(string baseDir, string path)
        {
            // Path.GetFullPath makes the base absolute and resolves . and .. segments; an empty
            // base falls back to the current directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // A trailing separator keeps a sibling folder such as Plugins2 from passing as inside
            // Plugins.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            // path has to start with baseDir: its first baseDir.Length characters are cut off and
            // the rest is joined to root. Example: baseDir + "../x.dll" leaves ../x.dll, which
            // resolves to the folder above, fails the check and throws; a rooted remainder
            // replaces root in Path.Combine and fails the same way.
            string full = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? path : Path.Combine(root, path.Substring(baseDir.Length)));
            // The test ignores case, so Plugins and plugins count as the same folder.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("Path is outside of " + root + ": " + path);
        }

        //POSES
        public static void refloadpose(GameObject obj, string posename)
        {
            // Pose files are Poses/<posename>.txt under kg_PoseMod2.Dir_PoseMod. A name that
            // leaves the folder throws UnauthorizedAccessException out of this command, which has
            // no catch.
            EnsureInsideFolder(kg_PoseMod2.Dir_PoseMod + "Poses/", kg_PoseMod2.Dir_PoseMod + "Poses/" + posename + ".txt");
            kg_PoseMod2.LoadPose(kg_PoseMod2.Dir_PoseMod + "Poses/" + posename + ".txt", obj);
        }
        public static void refsavepose(GameObject obj)
        {
            // Passes null for the path; the named overload below builds one from posename instead.
            kg_PoseMod2.SavePose(obj, null);
        }
        public static void refsavepose(GameObject obj, string posename)
        {
            // Same folder check as refloadpose, made before anything is written.
            EnsureInsideFolder(kg_PoseMod2.Dir_PoseMod + "Poses/", kg_PoseMod2.Dir_PoseMod + "Poses/" + posename + ".txt");
            kg_PoseMod2.SavePose(obj, kg_PoseMod2.Dir_PoseMod + "Poses/" + posename + ".txt");
        }
        //mesh colors
        public static void renderercolor(GameObject obj, float r, float g, float b)
        {
            // Color(r, g, b) sets alpha to 1, and components run from 0 to 1: (1, 0.5, 0) is
            // orange, and 0 to 255 values are not scaled down.
            renderercolor(obj, new Color(r, g, b));
        }
        public static void renderercolor(GameObject obj, Color color)
        {
            // .material targets the first material of the first active Renderer and gives that
            // renderer its own copy.
            obj.GetComponentInChildren<Renderer>().material.color = color;
        }
        public static void renderercolor2(GameObject obj, int material, float r, float g, float b)
        {
            renderercolor2(obj, material, new Color(r, g, b));
        }
        public static void renderercolor2(GameObject obj, int material, Color color)
        {
            // Picks a material by index; an index past the count throws IndexOutOfRangeException.
            obj.GetComponentInChildren<Renderer>().materials[material].color = color;
        }
        public static void childmeshcolor(GameObject obj, string name, Color color)
        {
            // Every descendant with that name, inactive ones included, is recolored; within each
            // match only renderers on active objects are changed, and all their materials are.
            foreach (Transform transform in obj.GetComponentsInChildren<Transform>(true))
            {
                if (transform.gameObject.name == name)
                {
                    foreach (Renderer mesh in transform.gameObject.GetComponentsInChildren<Renderer>())
                    {
                        foreach (Material mat in mesh.materials)
                            mat.color = color;
                    }
                }
            }
        }
        public static void childskinnedmeshcolor(GameObject obj, string name, Color color)
        {
            // Alias of childmeshcolor, which already covers skinned renderers because it works on
            // any Renderer.
            childmeshcolor(obj, name, color);
        }
        public static void meshcolor(GameObject obj, Color color)
        {
            // Only the first active MeshRenderer is used; skinnedmeshcolor below does the same for
            // SkinnedMeshRenderer.
            obj.GetComponentInChildren<MeshRenderer>().material.color = color;
        }
        public static void skinnedmeshcolor(GameObject obj, Color color)
        {
            obj.GetComponentInChildren<SkinnedMeshRenderer>().material.color = color;
        }
        public static void meshcolor2(GameObject obj, Color color, int material)
        {
            // The color comes before the material index here, the reverse of renderercolor2's
            // order.
            obj.GetComponentInChildren<MeshRenderer>().materials[material].color = color;
        }
        public static void skinnedmeshcolor2(GameObject obj, Color color, int material)
        {
            obj.GetComponentInChildren<SkinnedMeshRenderer>().materials[material].color = color;
        }
        //PREFERENCES
        public static void playerprefstring(string name, string value)
        {
            PlayerPrefs.SetString(name, value);
        }
        public static void playerpreffloat(string name, float value)
        {
            PlayerPrefs.SetFloat(name, value);
        }
        public static void playerprefint(string name, int value)
        {
            PlayerPrefs.SetInt(name, value);
        }
        public static void playerprefdeleteall()
        {
            // Deletes every stored preference, including EnableCutscenePluginDebug read by
            // invokemethodex.
            PlayerPrefs.DeleteAll();
        }
        //OBJECT MANIPULATION
        public static void duplicate(GameObject obj, string newname)
        {
            // Instantiate copies obj with its children at obj's world position and rotation, but
            // at the scene root rather than under obj's parent; naming it drops the "(Clone)"
            // suffix.
            Instantiate(obj).name = newname;
        }
        public static void duplicate2(GameObject obj, string newname, float px, float py, float pz, float rx, float ry, float rz)
        {
            duplicate2(obj, newname, new Vector3(px, py, pz), new Vector3(rx, ry, rz));
        }
        public static void duplicate2(GameObject obj, string newname, Vector3 pos, Vector3 rot)
        {
            // pos and rot are world values, with rot as Euler degrees.
            Instantiate(obj, pos, Quaternion.Euler(rot)).name = newname;
        }
        public static void duplicatechild(GameObject obj, string name, string newname)
        {
            // Searches obj itself and all descendants, inactive ones included; only the first
            // match is copied, and the copy has no parent.
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    Instantiate(child.gameObject).name = newname;
                    break;
                }
            }
        }
        /// <summary>
        /// Enables or Disables a child-object of an object.
        /// </summary>
        [CommandDescriptionAttribute("Enables or Disables a child-object of an object.")]
        public static void activatechild(GameObject obj, string name, bool value)
        {
            // Inactive children are searched too, so a hidden child can be turned back on; only
            // the first match changes.
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    child.gameObject.SetActive(value);
                    break;
                }
            }
        }
        /// <summary>
        /// Enables or Disables all child-object with a specific name of an object.
        /// </summary>
        [CommandDescriptionAttribute("Enables or Disables all child-object with a specific name of an object.")]
        public static void activatechildall(GameObject obj, string name, bool value)
        {
            // Unlike activatechild, every match changes, obj itself included when it has that
            // name.
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    child.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// Renames an object.
        /// </summary>
        [CommandDescriptionAttribute("Renames an object.")]
        public static void renameref(GameObject obj, string newname)
        {
            obj.name = newname;
        }
        /// <summary>
        /// Renames a child-object of an object.
        /// </summary>
        [CommandDescriptionAttribute("Renames a child-object of an object.")]
        public static void renamerefchild(GameObject obj, string name, string newname)
        {
            // Only the first match in hierarchy order is renamed, and inactive children are
            // included.
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    child.name = newname;
                    break;
                }
            }
        }
        /// <summary>
        /// Renames all child-objects with a specific name of an object.
        /// </summary>
        [CommandDescriptionAttribute("Renames all child-objects with a specific name of an object.")]
        public static void renamerefchildall(GameObject obj, string name, string newname)
        {
            // Every match is renamed, so afterwards none of them is found by the old name.
            var children = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    child.name = newname;
                }
            }
        }
        /// <summary>
        /// Sets an object as child of another object.
        /// </summary>
        [CommandDescriptionAttribute("Sets an object as child of another object.")]
        public static void attach(GameObject objchild, GameObject objparent)
        {
            // SetParent with one argument keeps the world position, rotation and scale, changing
            // the local values to fit the new parent.
            objchild.transform.SetParent(objparent.transform);
        }
        /// <summary>
        /// Sets an object as child of another object.
        /// </summary>
        [CommandDescriptionAttribute("Sets an object as child of another object.")]
        public static void attach3(GameObject objchild, GameObject objparent, bool worldPositionStays)
        {
            // With false the local values stay as they were, so the object moves along with the
            // parent's transform.
            objchild.transform.SetParent(objparent.transform, worldPositionStays);
        }
        /// <summary>
        /// Sets an object as child of another object.
        /// </summary>
        [CommandDescriptionAttribute("Sets an object as child of another object.")]
        public static void attach2(GameObject objchild, GameObject objparent, bool worldPositionStays)
        {
            Transform trans = objchild.transform;

            // Zeroed before reparenting, relative to the old parent. With worldPositionStays true
            // the object keeps that spot; with false the zero locals carry over, snapping it to
            // the new parent's origin.
            trans.localPosition = Vector3.zero;
            trans.localEulerAngles = Vector3.zero;
            trans.SetParent(objparent.transform, worldPositionStays);
        }
        /// <summary>
        /// Sets an object as child of another object.
        /// </summary>
        [CommandDescriptionAttribute("Sets an object as child of another object.")]
        public static void attach4(GameObject objchild, GameObject objparent, bool worldPositionStays)
        {
            Transform trans = objchild.transform;
            // Zeroed after reparenting, so position and rotation always end at the new parent's
            // origin, whatever worldPositionStays says; only local scale depends on the flag.
            trans.SetParent(objparent.transform, worldPositionStays);
            trans.localPosition = Vector3.zero;
            trans.localEulerAngles = Vector3.zero;
        }
        /// <summary>
        /// Sets an object as child of another object.
        /// </summary>
        [CommandDescriptionAttribute("Sets an object as child of another object.")]
        public static void attach5(GameObject objparent, GameObject objchild)
        {
            // The first argument supplies the new parents: each direct child of objchild is moved
            // under objparent's direct child of the same name.
            foreach (Transform transform in objparent.transform)
            {
                foreach (Transform bodypart in objchild.transform)
                {
                    if (transform.name == bodypart.name)
                    {
                        // Setting parent keeps the world position, rotation and scale, like
                        // SetParent with true.
                        bodypart.parent = transform;
                    }
                }
            }
        }
        /// <summary>
        /// Unparents an object.
        /// </summary>
        [CommandDescriptionAttribute("Unparents an object.")]
        public static void unattach(GameObject obj)
        {
            // Moves obj to the scene root while keeping its world position, rotation and scale.
            obj.transform.SetParent(null, true);
        }
        /// <summary>
        /// Unparents an object.
        /// </summary>
        [CommandDescriptionAttribute("Unparents an object.")]
        public static void deattach(GameObject obj)
        {
            // Alias of unattach.
            unattach(obj);
        }

        /// <summary>
        /// Sets that is the player presses the key [key] the cutscene [cutscene] will run.
        /// </summary>
        [CommandDescriptionAttribute("Sets that is the player presses the key [key] the cutscene [cutscene] will run.")]
        public static void key(string key, string cutscene, bool once)
        {
            // Each call adds another pm_Key to Generic.PoseMod's GameObject, so binding the same
            // key twice starts the cutscene twice per release.
            var keypressed = Generic.PoseMod.gameObject.AddComponent<pm_Key>();
            // Lower-cased because Input.GetKeyUp's string form expects lower-case key names such
            // as a or space.
            keypressed.Key = key.ToLower();
            keypressed.Cutscene = cutscene;
            keypressed.Once = once;
        }
        public class pm_Key : MonoBehaviour
        {
            public string Cutscene = null!;
            public string Key = null!;
            public bool Once;
            private void Update()
            {
                // Fires when the key is released, not when it is pressed.
                if (Input.GetKeyUp(Key))
                {
                    // For a once binding the component is disabled before the cutscene starts and
                    // destroyed just after, so it fires a single time; a repeating binding stays
                    // enabled and fires on every release.
                    enabled = !Once;
                    kg_PoseMod2.StartCutscene(Cutscene, false);
                    if (!enabled)
                        Destroy(this);
                }
            }
        }

        /// <summary>
        /// Sets the range of random values for INT.
        /// </summary>
        [CommandDescriptionAttribute("Sets the range of random values for INT.")]
        public static void intrange(int min, int max)
        {
            // Stored as given in kg_PoseMod2; nothing here checks that min is at most max.
            kg_PoseMod2.IntRangeMin = min;
            kg_PoseMod2.IntRangeMax = max;
        }

        /// <summary>
        /// Sets the range of random values for FLOAT.
        /// </summary>
        [CommandDescriptionAttribute("Sets the range of random values for FLOAT.")]
        public static void floatrange(float min, float max)
        {
            // Stored as given in kg_PoseMod2, with no check between the two values.
            kg_PoseMod2.FloatRangeMin = min;
            kg_PoseMod2.FloatRangeMax = max;
        }
        /// <summary>
        /// Draws one image per component at ImageRect in screen pixels, GUI space with the origin
        /// at the top left; ID lets displayimage__change and removedisplayedimage find it.
        /// </summary>
        public class pm_GuiImage : MonoBehaviour
        {
            public Texture2D Image = null!;
            public Rect ImageRect;
            public string ID = null!;
            public void DisplayImage(string filename, Rect ir, string id)
            {
                // A fresh texture per component, so two images never share one Texture2D.
                Image = new Texture2D(0, 0);
                kgcorlib.kgcorlib.LoadImage(Image, Generic.GetFile(filename));
                ImageRect = ir;
                ID = id;
            }
            public void ChangeImage(string filename)
            {
                // Reuses the same Texture2D and keeps the rectangle, so only the picture changes.
                kgcorlib.kgcorlib.LoadImage(Image, Generic.GetFile(filename));
            }
            public void OnGUI()
            {
                GUI.DrawTexture(ImageRect, Image);
            }
        }
        public static void displayimage(string filename, float x, float y, float width, float height, string id)
        {
            // Each call adds a new unnamed GameObject; ids are not checked, so later lookups act
            // on every image that shares one. Here the rectangle is in pixels, unlike
            // setimagesize's screen fractions.
            var _guiImage = new GameObject().AddComponent<pm_GuiImage>();
            _guiImage.DisplayImage(filename, new Rect(x, y, width, height), id);
        }
        public void setimagesize(float x, float y, float width, float height)
        {
            // Width is a fraction of the screen width and height of the screen height. Example: 0.5
            // and 0.25 on a 1920 by 1080 screen give 960 by 270 pixels.
            ImageRect = new Rect(x, y, Screen.width * width, Screen.height * height);
        }
        public void displayimagefromsize(string filename, string id)
        {
            var _guiImage = new GameObject().AddComponent<pm_GuiImage>();
            // Uses the rectangle from setimagesize; without it the image has zero size.
            _guiImage.DisplayImage(filename, ImageRect, id);
        }
        public static void displayimage__change(string id, string filename)
        {
            // Only active images are found, so a disabled one keeps its old picture; every image
            // with the id changes.
            var images = FindObjectsOfType<pm_GuiImage>();

            foreach (pm_GuiImage image in images)
            {
                if (image.ID == id)
                {
                    image.ChangeImage(filename);
                }
            }
        }
        public static void removedisplayedimage(string id)
        {
            // Every active image with the id is removed.
            var images = FindObjectsOfType<pm_GuiImage>();

            foreach (pm_GuiImage image in images)
            {
                if (image.ID == id)
                {
                    // The texture is destroyed itself, as removing the GameObject does not free a
                    // Texture2D created with new.
                    Destroy(image.Image);
                    image.Image = null!;
                    // The image's own GameObject goes with it.
                    Destroy(image.gameObject);
                }
            }
        }

        /// <summary>
        /// Decreases time speed by a value.
        /// </summary>
        [CommandDescriptionAttribute("Decreases time speed by a value.")]
        public static void dectimescale(float value)
        {
            // Subtracts from the current value. Example: 1, then 0.25 twice, gives 0.5.
            Time.timeScale -= value;
        }
        /// <summary>
        /// Changes time speed.
        /// </summary>
        [CommandDescriptionAttribute("Changes time speed.")]
        public static void timescale(float value)
        {
            // Time.deltaTime scales with this value, so wait and the move commands stretch with
            // it; at 0 deltaTime is 0 and they never finish.
            Time.timeScale = value;
        }
        /// <summary>
        /// Makes an object ignore collision with any objects named [name].
        /// </summary>
        [CommandDescriptionAttribute("Makes an object ignore collision with any objects named [name].")]
        public static void ignorecol(GameObject obj, string name)
        {
            // Only active colliders are found and matched by name.
            Collider[] colliders = FindObjectsOfType<Collider>();

            foreach (Collider col in colliders)
            {
                if (col.name == name)
                    Physics.IgnoreCollision(col, obj.GetComponentInChildren<Collider>());
            }
        }

        //Level Commands

        /// <summary>
        /// Loads a scene by Name.
        /// </summary>
        [CommandDescriptionAttribute("Loads a scene by Name.")]
        public static void loadlevel(string levelname)
        {
            // loadlevel and loadscene are the same, as are loadlevel2 and loadscene2; the scene
            // replaces the open ones and has to be in the build settings.
            Application.LoadLevel(levelname);
        }
        /// <summary>
        /// Loads a scene by Index.
        /// </summary>
        [CommandDescriptionAttribute("Loads a scene by Index.")]
        public static void loadlevel2(int value)
        {
            Application.LoadLevel(value);
        }
        /// <summary>
        /// Loads a scene by Name.
        /// </summary>
        [CommandDescriptionAttribute("Loads a scene by Name.")]
        public static void loadscene(string levelname)
        {
            Application.LoadLevel(levelname);
        }
        /// <summary>
        /// Loads a scene by Index.
        /// </summary>
        [CommandDescriptionAttribute("Loads a scene by Index.")]
        public static void loadscene2(int value)
        {
            Application.LoadLevel(value);
        }
        public static void dontdestroyonload(GameObject obj)
        {
            // Unity honours this only for root objects, so a child needs unattach first.
            DontDestroyOnLoad(obj);
        }
        public static void loadsceneaditive(string levelname)
        {
            // Additive loading keeps the open scenes and adds this one beside them.
            SceneManager.LoadScene(levelname, LoadSceneMode.Additive);
        }
        public static void loadsceneaditive2(int value)
        {
            SceneManager.LoadScene(value, LoadSceneMode.Additive);
        }
        // The scene bundle opened last. It stays loaded until the next one is opened, as its scene
        // loads in the next frame, and Unity loads no bundle twice.
        private static AssetBundle _SceneBundle = null!;
        public static void loadscenefrombundle(string bundleName)
        {
            var file = Generic.GetFile(bundleName);
            // Unload(false) drops the previous bundle's data but keeps anything already loaded
            // from it, so a scene in use is not torn down.
            if (_SceneBundle != null)
                _SceneBundle.Unload(false);
            AssetBundle newbundle = _SceneBundle = AssetBundle.LoadFromFile(file);
            // For a bundle without scenes nothing is loaded, though it stays in _SceneBundle until
            // the next call.
            if (newbundle.isStreamedSceneAssetBundle)
            {
                string[] scenePaths = newbundle.GetAllScenePaths();
                // The first scene path picks the scene. Example: Assets/Scenes/Town.unity loads
                // Town.
                string sceneName = Path.GetFileNameWithoutExtension(scenePaths[0]);
                SceneManager.LoadScene(sceneName);
            }
        }
        [CommandDescriptionAttribute("Defines if the ingame PoseMod menu can be opened by the player.")]
        public static void enableposemodmenu(bool value)
        {
            // Copies value into kg_PoseMod2.CanOpenMenu.
            kg_PoseMod2.CanOpenMenu = value;
        }
        public static void loadsceneaditivefrombundle(string bundleName, string levelname)
        {
            var file = Generic.GetFile(bundleName);
            if (_SceneBundle != null)
                _SceneBundle.Unload(false);
            AssetBundle newbundle = _SceneBundle = AssetBundle.LoadFromFile(file);
            if (newbundle.isStreamedSceneAssetBundle)
            {
                string[] scenePaths = newbundle.GetAllScenePaths();
                // The scene of the bundle whose file name is levelname.
                string sceneName = Path.GetFileNameWithoutExtension(Array.Find(scenePaths, path => Path.GetFileNameWithoutExtension(path) == levelname));
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
            }
        }
        //Sounds
        public void openwww(string filename)
        {
            // The file URL points into streamingAssetsPath; the request starts at once and goes on
            // in the background.
            _www = new WWW("file:///" + Application.streamingAssetsPath + "/" + filename);
        }
        public void waitforwww__mmm()
        {
            // Holds while the request is still running and releases once it is done, so it is
            // called each frame until the file has loaded; unlike the other timed commands it
            // leaves _OneFrame alone.
            if (!_www.isDone)
                holdframe(true);
            else
                holdframe(false);
        }
        public void disposewww()
        {
            // Frees the request; audiosource__clip__towww needs a new openwww after this.
            _www.Dispose();
        }
        public void addtothing__audiosource(GameObject obj)
        {
            // Each call adds a new AudioSource, even to an object that already has one, and only
            // the newest can be reached by the audiosource__ commands.
            _audioSource = obj.AddComponent<AudioSource>();
        }
        public void audiosource__pitch(float value)
        {
            _audioSource.pitch = value;
        }
        public void audiosource__volume(float value)
        {
            _audioSource.volume = value;
        }
        public void audiosource__loop(bool value)
        {
            _audioSource.loop = value;
        }
        public void audiosource__time(float value)
        {
            // The playback position in seconds from the start of the clip.
            _audioSource.time = value;
        }
        public void audiosource__clip__towww()
        {
            // Takes the clip of the loaded file, so waitforwww__mmm should have released its hold
            // before this runs.
            _audioSource.clip = _www.GetAudioClip();
        }
        public void audiosource__play()
        {
            _audioSource.Play();
        }
        public void audiosource__stop()
        {
            _audioSource.Stop();
        }
        /// <summary>
        /// Reloads the current scene.
        /// </summary>
        [CommandDescriptionAttribute("Reloads the current scene.")]
        public static void restartday()
        {
            // Reloads by the name of the loaded level, which replaces every open scene with a
            // fresh copy of it.
            Application.LoadLevel(Application.loadedLevelName);
        }
        /// <summary>
        /// Reloads the current scene.
        /// </summary>
        [CommandDescriptionAttribute("Reloads the current scene.")]
        public static void reloadscene()
        {
            restartday();
        }
        /// <summary>
        /// Closes the ingame PoseMod menu.
        /// </summary>
        [CommandDescriptionAttribute("Closes the ingame PoseMod menu.")]
        public static void closemenu()
        {
            kg_PoseMod2.CloseMenu();
        }
        /// <summary>
        /// Opens the ingame PoseMod menu.
        /// </summary>
        [CommandDescriptionAttribute("Opens the ingame PoseMod menu.")]
        public static void openmenu()
        {
            kg_PoseMod2.OpenMenu();
        }
        /// <summary>
        /// Starts a new cutscene file.
        /// </summary>
        [CommandDescriptionAttribute("Starts a new cutscene file.")]
        public static void startcutscene(string filename)
        {
            // keep is false by default.
            startcutscene(filename, false);
        }
        /// <summary>
        /// Starts a new cutscene file, with option to keep it running even if the scene is unloaded.
        /// </summary>
        [CommandDescriptionAttribute("Starts a new cutscene file, with option to keep it running even if the scene is unloaded.")]
        public static void startcutscene(string filename, bool keep)
        {
            kg_PoseMod2.StartCutscene(filename, keep);
        }

        public static void renderambientlight(Color color)
        {
            RenderSettings.ambientLight = color;
        }
        public static void enablegameobject(string obj, bool value)
        {
            // FindObjectsOfTypeAll also finds inactive objects, so they can be turned back on;
            // every object with that name changes, including loaded ones outside the scene.
            GameObject[] gameObjects = Resources.FindObjectsOfTypeAll<GameObject>();
            foreach (GameObject gameObject in gameObjects)
                if (gameObject.name == obj) gameObject.SetActive(value);
        }
        public static void enablegameobjectcomponents(GameObject obj, bool value)
        {
            // Components on inactive GameObjects are skipped, while disabled ones on active
            // objects are included, so true turns them back on.
            var comps = obj.GetComponentsInChildren<MonoBehaviour>();
            foreach (MonoBehaviour comp in comps)
                comp.enabled = value;
        }
        public static void changematerialshader__throughfind(GameObject obj, int material, string shader)
        {
            // Shader.Find looks the shader up by name and returns null when none with that name is
            // available.
            obj.GetComponentInChildren<Renderer>().materials[material].shader = Shader.Find(shader);
        }
        public static void changematerialshader__throughrenderer(GameObject obj1, int material1, GameObject obj2, int material2)
        {
            // The source is found with GetComponent on obj2 itself, while the target is searched
            // in obj1's children.
            obj1.GetComponentInChildren<Renderer>().materials[material1].shader = obj2.GetComponent<Renderer>().materials[material2].shader;
        }
        public static void changeshaderfloat__throughfind(GameObject obj, int material, string var, float value)
        {
            // Sets a shader property by name on this renderer's own copy of the material;
            // changeshaderint__throughfind does the same for integers.
            obj.GetComponentInChildren<Renderer>().materials[material].SetFloat(var, value);
        }
        public static void changeshaderint__throughfind(GameObject obj, int material, string var, int value)
        {
            obj.GetComponentInChildren<Renderer>().materials[material].SetInt(var, value);
        }
        public static void enablerigidbody(GameObject obj, bool value)
        {
            // True gives a body that falls and reacts to physics; false makes it kinematic and
            // stops gravity, so it stays where it is.
            var _rigidbody = obj.GetComponentInChildren<Rigidbody>();
            _rigidbody.useGravity = value;
            _rigidbody.isKinematic = !value;
        }
        public static void enablerigidbody(GameObject obj)
        {
            enablerigidbody(obj, true);
        }
        public static void addrigidbody(GameObject obj)
        {
            // Adds a Rigidbody with Unity's defaults: gravity on and not kinematic.
            obj.AddComponent<Rigidbody>();
        }
        public static void destroy(GameObject obj)
        {
            // Unity carries out Destroy at the end of the frame, so obj can still be found during
            // the rest of this one.
            Destroy(obj);
        }

        public static void gravity__set(float x, float y, float z)
        {
            gravity__set(new Vector3(x, y, z));
        }
        public static void gravity__set(Vector3 value)
        {
            // Sets the global gravity vector for every Rigidbody that uses gravity.
            Physics.gravity = value;
        }
        public static void gravity__reset()
        {
            // Both presets point straight down, with length 0.1 here and 0.01 in
            // gravity__zerogravity.
            gravity__set(new Vector3(0, -0.1f, 0));
        }
        public static void gravity__zerogravity()
        {
            gravity__set(new Vector3(0, -0.01f, 0));
        }
        //Smooth Motions
        public void smoothrotation3(GameObject obj, Vector3 rot, float speed)
        {
            // No time limit exists: the command ends only once it is within 0.01 degrees, so a
            // speed of 0 holds forever.
            oneframe(false);
            holdframe(true);
            // Each frame closes a deltaTime*speed fraction of the remaining turn, the shorter way
            // round. The hold ends within 0.01 degrees of the target, and the turn shrinks in ever
            // smaller steps.
            obj.transform.rotation = Quaternion.Lerp(obj.transform.rotation, Quaternion.Euler(rot), (Time.deltaTime * speed));
            if (Quaternion.Angle(obj.transform.rotation, Quaternion.Euler(rot)) <= 0.01f)
                holdframe(false);
        }
        public void smoothposition(GameObject obj, Vector3 pos, float speed)
        {
            oneframe(false);
            holdframe(true);
            // Example: speed 5 at 0.02 s frames closes 10% of the remaining gap per call, so 10
            // units become 9, then 8.1, ending within 0.01 after about 66 calls; once deltaTime
            // times speed reaches 1, Lerp jumps there in one call.
            obj.transform.position = Vector3.Lerp(obj.transform.position, pos, (Time.deltaTime * speed));
            if (Vector3.Distance(obj.transform.position, pos) <= 0.01f)
                holdframe(false);
        }
        public static void firstpersoncam(bool value)
        {
            // Finds inactive objects too, so the camera can be turned on again; every object named
            // FirstPersonCamera changes.
            GameObject[] gameObjects = Resources.FindObjectsOfTypeAll<GameObject>();
            foreach (GameObject gameObject in gameObjects)
                if (gameObject.name == "FirstPersonCamera") gameObject.SetActive(value);
        }
        public static void adddestinationspot(string name, float px, float py, float pz, float rx, float ry, float rz)
        {
            // Alias of newempty, which makes an empty marker at the given position and rotation.
            newempty(name, new Vector3(px, py, pz), new Vector3(rx, ry, rz));
        }
        public static void adddestinationspot(string name, Vector3 pos, Vector3 rot)
        {
            newempty(name, pos, rot);
        }
        public static void loadprefab(string obj, Vector3 pos, Vector3 rot)
        {
            // Every object with the name is cloned, inactive and non-scene ones included. Clones
            // keep the plain name, so with one original a first call adds 1 clone and a second
            // call finds 2 and adds 2 more.
            GameObject[] gameObjects = Resources.FindObjectsOfTypeAll<GameObject>();
            foreach (GameObject original in gameObjects)
            {
                if (original.name == obj)
                {
                    var clone = Instantiate(original);
                    clone.transform.position = pos;
                    clone.transform.eulerAngles = rot;
                    clone.name = obj;
                }
            }
        }
        public static void addanimationsfrom(GameObject obj1, GameObject obj2)
        {
            // Copies from obj1 into obj2, adding each clip under its state's name; both need an
            // Animation component, and the clips are shared, not duplicated.
            var anim = obj2.GetComponentInChildren<Animation>();
            foreach (AnimationState state in obj1.GetComponentInChildren<Animation>())
                anim.AddClip(state.clip, state.name);
        }
        public static void rotatetowards(GameObject obj1, GameObject obj2)
        {
            // Turns obj1 so that its forward axis points at obj2's position, with world up as the
            // up direction.
            obj1.transform.LookAt(obj2.transform);
        }
        public static void toggleallparticlesystems(bool value)
        {
            // FindObjectsOfTypeAll includes inactive systems and loaded ones outside the scene.
            ParticleSystem[] particleSystems = Resources.FindObjectsOfTypeAll<ParticleSystem>();
            foreach (ParticleSystem particle in particleSystems)
                particle.enableEmission = value;
        }

        /// <summary>
        /// Exports a list of all the infos about an object.
        /// </summary>
        public static void getgameobjectinfos(GameObject obj)
        {
            var _infos = new string[5000];
            int slot = 24;
            _infos[0] = "Name:" + obj.name;
            _infos[1] = "Tag:" + obj.tag;
            _infos[2] = "Layer:" + obj.layer;
            _infos[3] = string.Empty;
            _infos[4] = "== Transform ==";
            _infos[5] = string.Empty;
            _infos[6] = "X-Position:" + obj.transform.position.x;
            _infos[7] = "Y-Position:" + obj.transform.position.y;
            _infos[8] = "Z-Position:" + obj.transform.position.z;
            _infos[9] = string.Empty;
            _infos[10] = "X-Rotation:" + obj.transform.rotation.eulerAngles.x;
            _infos[11] = "Y-Rotation:" + obj.transform.rotation.eulerAngles.y;
            _infos[12] = "Z-Rotation:" + obj.transform.rotation.eulerAngles.z;
            _infos[13] = string.Empty;
            _infos[14] = "X-LocalPosition:" + obj.transform.localPosition.x;
            _infos[15] = "Y-LocalPosition:" + obj.transform.localPosition.y;
            _infos[16] = "Z-LocalPosition:" + obj.transform.localPosition.z;
            _infos[17] = string.Empty;
            _infos[18] = "X-LocalRotation:" + obj.transform.localRotation.eulerAngles.x;
            _infos[19] = "Y-LocalRotation:" + obj.transform.localRotation.eulerAngles.y;
            _infos[20] = "Z-LocalRotation:" + obj.transform.localRotation.eulerAngles.z;
            _infos[21] = string.Empty;
            _infos[22] = "== Childs ==";
            _infos[23] = string.Empty;
            // Active objects only, in hierarchy order.
            var children = obj.GetComponentsInChildren<Transform>();
            for (int i = 0; i < children.Length; i++)
            {
                _infos[slot] = children[i].name;
                slot++;
            }
            // Unused slots are null and become empty lines, so the file always has 5000 lines; it
            // goes to streamingAssetsPath as "<object name> Infos.txt", replacing any earlier
            // file.
            File.WriteAllLines(Application.streamingAssetsPath + "/" + obj.name + " Infos.txt", _infos);
        }
        //Lights
        public static void light__create(string name, string type, float spotAngle, float range)
        {
            var light = new GameObject(name);
            // A type string other than these four leaves a GameObject with no Light; spotAngle and
            // range are used only for Spot, so the other types keep Unity's defaults.
            switch (type)
            {
                case "Area":
                    light.AddComponent<Light>().type = LightType.Area;
                    break;
                case "Directional":
                    light.AddComponent<Light>().type = LightType.Directional;
                    break;
                case "Point":
                    light.AddComponent<Light>().type = LightType.Point;
                    break;
                case "Spot":
                    var spot = light.AddComponent<Light>();
                    spot.type = LightType.Spot;
                    spot.spotAngle = spotAngle;
                    // GetComponentInChildren on the spot light's own object returns that same
                    // light.
                    spot.GetComponentInChildren<Light>().range = range;
                    break;
            }
        }
        public static void light__color(GameObject obj, Color color)
        {
            // These light commands all act on the first active Light under obj.
            obj.GetComponentInChildren<Light>().color = color;
        }
        public static void light__enabled(GameObject obj, bool value)
        {
            obj.GetComponentInChildren<Light>().enabled = value;
        }
        public static void light__brightness(GameObject obj, float value)
        {
            // intensity is the light's brightness multiplier.
            obj.GetComponentInChildren<Light>().intensity = value;
        }
        public static void quitapplication()
        {
            Application.Quit();
        }
        public static void forcecrash(int mode)
        {
            Application.ForceCrash(mode);
        }
        public static void fog__enabled(bool value)
        {
            RenderSettings.fog = value;
        }
        public static void fog__color(Color value)
        {
            RenderSettings.fogColor = value;
        }
        /// <summary>
        /// Density applies to the exponential fog modes, while the start and end distances apply to
        /// linear fog.
        /// </summary>
        public static void fog__density(float value)
        {
            RenderSettings.fogDensity = value;
        }
        public static void fog__startdistance(float value)
        {
            RenderSettings.fogStartDistance = value;
        }
        public static void fog__enddistance(float value)
        {
            RenderSettings.fogEndDistance = value;
        }
        public static void sun__color(Color value)
        {
            // Needs a sun light set in RenderSettings.sun.
            RenderSettings.sun.color = value;
        }
        /// <summary>
        /// GETS THE COMPONENTS OF AN OBJECT
        /// </summary>
        public static void getobjectcomponents(GameObject obj)
        {
            // The first line is the full path from the scene root, built by adding each parent's
            // name in front. Example: Player under Root under World gives Path:World/Root/Player.
            List<string> lines = new List<string>();
            Transform transform = obj.transform;
            lines.Add(obj.transform.name);
            while (true)
            {
                if (!(transform.parent == null))
                {
                    lines[0] = transform.parent.name + "/" + lines[0];
                    transform = transform.parent;
                    continue;
                }
                break;
            }
            lines[0] = "Path:" + lines[0];
            MonoBehaviour[] componentsInChildren = obj.GetComponentsInChildren<MonoBehaviour>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                // The name recorded is the component's type name. Each line is one active
                // MonoBehaviour in the hierarchy.
                lines.Add("Component:" + componentsInChildren[i].GetType().Name);
            }
            // Written to Dir_PoseMod as ObjectComponents.txt, replacing the previous output.
            File.WriteAllLines(kg_PoseMod2.Dir_PoseMod + "ObjectComponents.txt", lines.ToArray());
        }
        public string ErrorMessage = "";

        /// <summary>
        /// The constructor throws its argument away and no property holds it, so the text can be
        /// read only through reflection on the attribute's constructor arguments.
        /// </summary>
        public sealed class CommandDescriptionAttribute : Attribute
        {
            public CommandDescriptionAttribute(string description) { }
        }
    }
}
