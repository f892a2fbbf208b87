// Stand-in for the phone's screen and touch: the console host that reads typed or piped commands and drives the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace StandIn
{
    public static partial class ConsoleHost
    {
        public static TextWriter Out = Console.Out;
        public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, string> Help = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static Action<TextWriter> ScreenPrinter = DefaultScreen;
        static bool s_Quit;

        static ConsoleHost()
        {
            Add("wait", "wait SECONDS: let simulated time run", Wait);
            Add("key", "key KEY: press a key for one frame", Key);
            Add("screen", "screen: print what is on the screen", a => ScreenPrinter(Out));
            Add("quit", "quit: leave", a => s_Quit = true);
            Add("pause", "pause: the app goes to the background (OnApplicationPause(true))", a => Engine.SetPaused(true));
            Add("resume", "resume: the app comes back (OnApplicationPause(false))", a => Engine.SetPaused(false));
            Add("help", "help: list the commands", a => { foreach (var k in new SortedSet<string>(Commands.Keys, StringComparer.OrdinalIgnoreCase)) Out.WriteLine("  " + (Help.TryGetValue(k, out var h) ? h : k)); });
        }

        public static void Add(string name, string help, Action<string[]> action)
        {
            Commands[name] = action;
            if (help != null) Help[name] = help;
        }

        public static void Run() => Run(Console.In, Console.Out);
        public static void Run(TextReader input, TextWriter output)
        {
            Out = output ?? Console.Out;
            s_Quit = false;
            bool interactive = input == Console.In && !Console.IsInputRedirected;
            while (!s_Quit)
            {
                if (interactive) { Out.Write("> "); Out.Flush(); }
                var line = input.ReadLine();
                if (line == null) break;
                Execute(line);
                Out.Flush();
                if (Application.isQuitting) { Out.WriteLine("[device] the app quit"); break; }
            }
            Out.Flush();
        }

        // Runs one command line; returns false for an unknown command.
        public static bool Execute(string line)
        {
            line = line?.Trim();
            if (string.IsNullOrEmpty(line) || line.StartsWith("#")) return true;
            var parts = Split(line);
            var name = parts[0];
            var args = parts.GetRange(1, parts.Count - 1).ToArray();
            if (!Commands.TryGetValue(name, out var cmd))
            {
                Out.WriteLine("error: unknown command '" + name + "' (try help)");
                return false;
            }
            try { cmd(args); }
            catch (Exception e) { Out.WriteLine("error: " + name + ": " + (e is ArgumentException || e is FormatException ? e.Message : e.ToString())); }
            return true;
        }

        // Splits on spaces; "double quotes" keep spaces inside one argument.
        public static List<string> Split(string line)
        {
            var l = new List<string>();
            var cur = new System.Text.StringBuilder();
            bool q = false, has = false;
            foreach (var ch in line)
            {
                if (ch == '"') { q = !q; has = true; continue; }
                if (char.IsWhiteSpace(ch) && !q) { if (has) { l.Add(cur.ToString()); cur.Clear(); has = false; } continue; }
                cur.Append(ch); has = true;
            }
            if (has) l.Add(cur.ToString());
            return l;
        }

        static void Wait(string[] a)
        {
            if (a.Length < 1 || !float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var s) || s < 0)
                throw new ArgumentException("usage: wait SECONDS");
            Engine.Run(s);
            Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "(time {0:F2} s)", Time.realtimeSinceStartup));
        }

        static void Key(string[] a)
        {
            if (a.Length < 1 || !InputState.TryKey(string.Join(" ", a), out var k)) throw new ArgumentException("usage: key KEY (a KeyCode name such as Escape, Space, A, Alpha1)");
            InputState.Press(k);
            Engine.Step();
        }

        /// <summary>
        /// Where the phone shows the drawn game, this screen is a text listing: the simulated time,
        /// then the name tree of each active root object, leaving out objects whose names start
        /// with #.
        /// </summary>
        static void DefaultScreen(TextWriter w)
        {
            w.WriteLine(string.Format(CultureInfo.InvariantCulture, "time {0:F2} s", Time.realtimeSinceStartup));
            foreach (var go in Engine.AllGameObjects)
            {
                if (go.transform.parent != null || !go.activeInHierarchy || go.name.StartsWith("#")) continue;
                PrintTree(w, go.transform, 1);
            }
        }
        static void PrintTree(TextWriter w, Transform t, int depth)
        {
            w.WriteLine(new string(' ', depth * 2) + t.gameObject.name);
            foreach (Transform ch in t)
                if (ch.gameObject.activeSelf && !ch.gameObject.name.StartsWith("#")) PrintTree(w, ch, depth + 1);
        }
    }
}
