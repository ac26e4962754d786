// Stand-in for the Unity engine, not Unity itself: animations, audio, WWW over file:/// URLs and
// asset bundles read from a plain text file of the stand-in's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1, weight = 1;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();
        /// <summary>The state that plays, or null.</summary>
        public AnimationState playing;

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName, clip = clip });

        public int GetClipCount() => states.Count;

        public bool Play(string animation)
        {
            playing = this[animation];
            return playing != null;
        }

        public void CrossFade(string animation) => Play(animation);

        public void Stop() => playing = null;

        public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1, time;
        public bool loop, isPlaying;

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    /// <summary>
    /// Reads the file behind a file:/// URL at once.
    /// </summary>
    public class WWW : IDisposable
    {
        private readonly string path;
        private bool disposed;
        public readonly byte[] bytes;

        public WWW(string url)
        {
            path = url.Substring("file:///".Length);
            bytes = File.ReadAllBytes(path);
        }

        public bool isDone => true;

        public AudioClip GetAudioClip()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(WWW));
            return new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
        }

        public void Dispose() => disposed = true;
    }

    public class AssetBundleRequest
    {
        public Object asset;
    }

    /// <summary>
    /// The bundle file is plain text: lines "asset NAME" and "scene PATH".
    /// </summary>
    public class AssetBundle : Object
    {
        /// <summary>The files of the bundles loaded and not yet unloaded.</summary>
        internal static readonly HashSet<string> loaded = new HashSet<string>();
        private readonly List<string> assets = new List<string>(), scenes = new List<string>();
        private string path;
        private bool unloaded;

        /// <summary>Null when the file does not exist or, as in Unity, is already loaded.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path) || !loaded.Add(Path.GetFullPath(path)))
                return null;
            var bundle = new AssetBundle { name = Path.GetFileName(path), path = Path.GetFullPath(path) };
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim().Split(new[] { ' ' }, 2)).Where(l => l.Length == 2))
                (line[0] == "scene" ? bundle.scenes : bundle.assets).Add(line[1]);
            return bundle;
        }

        public bool isStreamedSceneAssetBundle => scenes.Count > 0;

        public string[] GetAllScenePaths() => scenes.ToArray();

        /// <summary>
        /// An asset loads as a GameObject of that name with a SkinnedMeshRenderer whose mesh has
        /// that name; outside the scene, as loaded assets are.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name)
        {
            if (unloaded || !assets.Contains(name))
                return new AssetBundleRequest();
            var asset = new GameObject(name) { asset = true };
            asset.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = name };
            return new AssetBundleRequest { asset = asset };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            loaded.Remove(path);
        }
    }
}
