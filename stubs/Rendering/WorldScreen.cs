// Stand-in for the game view the main camera draws, on the host's screen listing: the texts in the world it shows (a name over a fighter, a message over the player), each with its place from the view's centre.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace StandIn
{
    static class WorldScreen
    {
        internal static void Print(TextWriter w)
        {
            var view = Engine.AllGameObjects.FirstOrDefault(g => g.activeInHierarchy && g.CompareTag("MainCamera"));
            if (view == null) return;
            var texts = Engine.AllGameObjects.Select(g => g.GetComponent<TextMesh>())
                .Where(t => t != null && t.text.Length > 0 && t.color.a > 0 && t.GetComponent<MeshRenderer>()?.isVisible == true).ToList();
            if (texts.Count == 0) return;
            w.WriteLine("World");
            foreach (var t in texts)
            {
                var p = t.transform.position - view.transform.position;
                w.WriteLine(string.Format(CultureInfo.InvariantCulture, "  \"{0}\" ({1:0.0}, {2:0.0})", t.text.Replace("\n", " | "), p.x, p.y));
            }
        }
    }
}
