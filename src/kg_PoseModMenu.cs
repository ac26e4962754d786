using System;
using System.IO;
using UnityEngine;

namespace garnero
{
    /// <summary>
    /// The in-game PoseMod menu: while shown, a button for each cutscene file; a click starts that
    /// cutscene and closes the menu.
    /// </summary>
    public class kg_PoseModMenu : MonoBehaviour
    {
        private void OnGUI()
        {
            var folder = kg_PoseMod2.Dir_PoseMod + "Cutscenes/";
            if (!Directory.Exists(folder))
                return;
            var files = Directory.GetFiles(folder, "*.txt");
            Array.Sort(files, StringComparer.Ordinal);
            for (int i = 0; i < files.Length; i++)
            {
                var name = Path.GetFileNameWithoutExtension(files[i]);
                if (GUI.Button(new Rect(10, 10 + 30 * i, 200, 25), name))
                {
                    kg_PoseMod2.StartCutscene(name, false);
                    kg_PoseMod2.CloseMenu();
                }
            }
        }
    }
}
