/*
 * Base class for the xUnit tests, which share one process-wide host, working directory and set of
 * static mod flags, so the assembly turns off parallel test runs. Each test's constructor resets
 * the host, sets the two menu and camera flags, builds a fresh temporary folder holding
 * PoseMod/Cutscenes and Game_Data/StreamingAssets, and makes it current before starting the game.
 * Dispose leaves and deletes that folder. The helpers write cutscene files, start one and step
 * frames, look objects up by name, write tiny PNGs and compare vectors.
 */
using System;
using System.IO;
using System.Linq;
using garnero;
using PoseModExample;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PoseMod.Tests
{
    /// <summary>
    /// Each test begins as the game does: a new game folder, OnGameStart and SchoolScene open.
    /// </summary>
    public abstract class Play : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "posemod-" + Guid.NewGuid().ToString("N"));

        protected Play()
        {
            UnityHost.Reset();
            kg_PoseMod2.CanOpenMenu = true;
            kg_PoseMod2.FlyWithCamera = false;
            Directory.CreateDirectory(Path.Combine(folder, "PoseMod", "Cutscenes"));
            Directory.CreateDirectory(Path.Combine(folder, "Game_Data", "StreamingAssets"));
            // Write's relative path and Application.streamingAssetsPath both resolve against the
            // working directory, so each test reads and writes only its own folder.
            Directory.SetCurrentDirectory(folder);
            Game.Start();
            Game.Open("SchoolScene");
        }

        public void Dispose()
        {
            // Windows refuses to delete the current directory, so the working directory moves out
            // of the folder before the recursive delete.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(folder, true);
        }

        protected static void Write(string cutscene, string text)
        {
            File.WriteAllText("PoseMod/Cutscenes/" + cutscene + ".txt", text);
        }

        /// <summary>
        /// Starts the cutscene text as Test and runs frames; gives its commands.
        /// </summary>
        protected static PoseModCommands Run(string text, int frames = 1)
        {
            Write("Test", text);
            kg_PoseMod2.StartCutscene("Test", false);
            // The object is fetched before any frame runs because a finished cutscene's object is
            // destroyed; Obj also finds it while inactive.
            var commands = Obj("Cutscene Test").GetComponent<PoseModCommands>();
            Frames(frames);
            return commands;
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                UnityHost.RunFrame();
        }

        protected static GameObject Obj(string name)
        {
            // Inactive objects and loaded assets are searched too; First throws
            // InvalidOperationException when no object has that name.
            return Resources.FindObjectsOfTypeAll<GameObject>().First(g => g.name == name);
        }

        /// <summary>
        /// A PNG of width x 1 pixels, RGBA bytes a pixel.
        /// </summary>
        protected static void WritePng(string path, params byte[] rgba)
        {
            using var stream = File.Create(path);
            // The width is the byte count over four, so eight bytes give a 2x1 image.
            new StbImageWriteSharp.ImageWriter().WritePng(rgba, rgba.Length / 4, 1, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
        }

        protected static void Near(Vector3 expected, Vector3 actual)
        {
            // The check is on straight-line distance, so every axis together must fall within
            // 0.01.
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
        }
    }
}
