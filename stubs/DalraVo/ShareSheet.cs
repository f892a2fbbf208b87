// Stand-in for the phone's share sheet and the social apps behind DalraVo.TransportLayer.ShareMediaManager: records what was shared, and to which app.
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Services
{
    public static class ShareSheet
    {
        public class Share
        {
            public string App; // null: any app the player picks
            public string Title;
            public string Text;
            public Texture2D Image;
        }

        public static readonly List<Share> Shared = new List<Share>();

        static ShareSheet()
        {
            Engine.ResetHandlers += Shared.Clear;
        }

        public static void Open(string app, string title, string text, Texture2D image)
        {
            Shared.Add(new Share { App = app, Title = title, Text = text, Image = image });
            ConsoleHost.Out.WriteLine("[share] " + (app ?? "any app") + ": " + text + (image != null ? " (with picture)" : ""));
        }
    }
}
