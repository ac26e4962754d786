using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace garnero
{
    /// <summary>
    /// Runs a cutscene file frame by frame. Each line is a command of PoseModCommands, or "if"
    /// and a condition of PoseModConditions that skips the next line when false. Blank lines and
    /// lines starting with // are skipped.
    /// </summary>
    public class kg_CutsceneModule2 : MonoBehaviour
    {
        public string[] Lines = null!;
        public int CurrentLine;
        public PoseModCommands Commands = null!;
        public PoseModConditions Conditions = null!;
        private static readonly System.Random Random = new System.Random();

        /// <summary>
        /// Runs the current line and, unless _HoldFrame is set, moves to the next; while _OneFrame
        /// is true it goes on within this frame. After the last line the object is destroyed.
        /// </summary>
        private void Update()
        {
            do
            {
                if (!SkipToCommand())
                {
                    Destroy(gameObject);
                    return;
                }
                bool passed = Run(CurrentLine);
                if (this == null || Commands._HoldFrame)
                    continue;
                CurrentLine++;
                if (!passed && SkipToCommand())
                    CurrentLine++;
            }
            while (this != null && Commands._OneFrame);
        }

        /// <summary>
        /// Moves past blank and comment lines; false at the end of the file.
        /// </summary>
        private bool SkipToCommand()
        {
            while (CurrentLine < Lines.Length && (Lines[CurrentLine].Trim().Length == 0 || Lines[CurrentLine].Trim().StartsWith("//")))
                CurrentLine++;
            return CurrentLine < Lines.Length;
        }

        /// <summary>
        /// Runs one line; false when it is a condition that does not hold. A line that names no
        /// command, fits no overload or throws goes to ErrorMessage and the log.
        /// </summary>
        private bool Run(int index)
        {
            var text = Lines[index].Trim();
            try
            {
                var words = Regex.Matches(text, "\"([^\"]*)\"|[^ ]+").Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
                if (words[0].ToLowerInvariant() == "if")
                    return (bool)Invoke(Conditions, words.Skip(1).ToList());
                Invoke(Commands, words);
            }
            catch (Exception e)
            {
                Commands.ErrorMessage = "Line " + (index + 1) + ": " + text + ": " + ((e as TargetInvocationException)?.InnerException ?? e).Message;
                Commands._HoldFrame = false;
                Debug.Log(Commands.ErrorMessage);
            }
            return true;
        }

        /// <summary>
        /// Calls the public method of target named by the first word, lowercased and with . read as
        /// __, whose parameters take the other words; static methods run alone.
        /// </summary>
        private static object Invoke(MonoBehaviour target, List<string> words)
        {
            var name = words[0].ToLowerInvariant().Replace(".", "__");
            var args = words.Skip(1).ToArray();
            foreach (var method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
            {
                var parameters = method.GetParameters();
                var values = new object?[args.Length];
                if (method.Name == name && parameters.Length == args.Length && Enumerable.Range(0, args.Length).All(i => TryConvert(args[i], parameters[i].ParameterType, out values[i])))
                    return method.Invoke(method.IsStatic ? null : target, values);
            }
            throw new MissingMethodException("no " + name + " takes these " + args.Length + " arguments");
        }

        /// <summary>
        /// string as written; int and float in invariant culture or random (in the range set by
        /// intrange and floatrange); bool; GameObject by name, inactive ones included (null when
        /// none); Vector3 x,y,z; Color r,g,b or r,g,b,a.
        /// </summary>
        private static bool TryConvert(string text, Type type, out object? value)
        {
            value = null;
            if (type == typeof(string))
                value = text;
            else if (type == typeof(int) && text == "random")
                value = Random.Next(kg_PoseMod2.IntRangeMin, kg_PoseMod2.IntRangeMax);
            else if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
                value = number;
            else if (type == typeof(float) && text == "random")
                value = kg_PoseMod2.FloatRangeMin + (float)Random.NextDouble() * (kg_PoseMod2.FloatRangeMax - kg_PoseMod2.FloatRangeMin);
            else if (type == typeof(float) && Floats(text, 1) is float[] single)
                value = single[0];
            else if (type == typeof(bool) && bool.TryParse(text, out var flag))
                value = flag;
            else if (type == typeof(GameObject))
                value = Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(obj => obj.name == text);
            else if (type == typeof(Vector3) && Floats(text, 3) is float[] v)
                value = new Vector3(v[0], v[1], v[2]);
            else if (type == typeof(Color) && (Floats(text, 3) ?? Floats(text, 4)) is float[] c)
                value = new Color(c[0], c[1], c[2], c.Length == 4 ? c[3] : 1);
            else
                return false;
            return true;
        }

        /// <summary>
        /// count numbers separated by commas, or null.
        /// </summary>
        private static float[]? Floats(string text, int count)
        {
            var parts = text.Split(',');
            var numbers = new float[count];
            if (parts.Length != count)
                return null;
            for (int i = 0; i < count; i++)
            {
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
                    return null;
            }
            return numbers;
        }
    }
}
