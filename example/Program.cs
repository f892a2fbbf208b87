using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandIn;
using TMPro;
using TMPro.Examples;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Runs the SDK parts nothing in the game calls, one section each: `dotnet run --project example -- NAME`
    /// runs one section, no name runs them all.
    /// </summary>
    public static class Program
    {
        static readonly Dictionary<string, Action> Sections = new Dictionary<string, Action>
        {
            { "shake", Shake },
        };

        public static int Main(string[] args)
        {
            var names = args.Length > 0 ? args : Sections.Keys.ToArray();
            foreach (var name in names)
            {
                if (!Sections.TryGetValue(name, out var run)) { Console.WriteLine("unknown section " + name + "; sections: " + string.Join(", ", Sections.Keys)); return 1; }
                Console.WriteLine("== " + name);
                Engine.Reset();
                run();
            }
            return 0;
        }

        // S5: VertexShakeB shakes each character of a TextMesh Pro text every 0.1 s.
        static void Shake()
        {
            Engine.BeginScene();
            var text = new GameObject("Title", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            text.text = "SHAKE";
            text.gameObject.AddComponent<VertexShakeB>();
            Engine.EndScene();

            Console.WriteLine("character quads, bottom-left to top-right, as laid out:");
            Print("layout", text.textInfo.meshInfo[0].vertices, text.text);
            Engine.Step();
            Print(Time.time, text.textInfo.meshInfo[0].mesh.vertices, text.text);
            for (int i = 0; i < 3; i++)
            {
                Engine.Run(0.1f);
                Print(Time.time, text.textInfo.meshInfo[0].mesh.vertices, text.text);
            }
        }

        static void Print(float time, Vector3[] v, string chars) => Print(string.Format(CultureInfo.InvariantCulture, "t={0:F2} s", time), v, chars);

        static void Print(string label, Vector3[] v, string chars)
        {
            var quads = new List<string>();
            for (int q = 0; q * 4 < v.Length; q++)
                quads.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1:F2},{2:F2})-({3:F2},{4:F2})", chars[q], v[q * 4].x, v[q * 4].y, v[q * 4 + 2].x, v[q * 4 + 2].y));
            Console.WriteLine(label.PadRight(9) + string.Join("  ", quads));
        }
    }
}
