// Stand-in for the ad network behind DalraVo.TransportLayer.AdManager (MoPub): ad units load (or find no fill when STANDIN_ADS_NOFILL=1), play for a second and finish.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Services
{
    public static class AdNetwork
    {
        public const float PlaySeconds = 1f;
        // What the network did, in order: "load U", "fill U" / "nofill U", "show U", "end U", "unfilled show U".
        public static readonly List<string> Log = new List<string>();
        static readonly HashSet<string> s_Loaded = new HashSet<string>();
        static readonly List<KeyValuePair<float, Action>> s_Playing = new List<KeyValuePair<float, Action>>();

        static AdNetwork()
        {
            Engine.AfterUpdate += Tick;
            Engine.ResetHandlers += () => { Log.Clear(); s_Loaded.Clear(); s_Playing.Clear(); };
        }

        // Answers on the next frame.
        public static void Load(string unit)
        {
            Log.Add("load " + unit);
            Engine.Post(() =>
            {
                bool fill = Engine.Setting("STANDIN_ADS_NOFILL") != "1";
                Log.Add((fill ? "fill " : "nofill ") + unit);
                if (fill) s_Loaded.Add(unit);
            });
        }

        public static bool IsReady(string unit) => s_Loaded.Contains(unit);

        // Plays the unit's loaded ad (used up by the show): finished(true) once it has played to the end,
        // finished(false) on the next frame when nothing was loaded.
        public static void Show(string unit, Action<bool> finished)
        {
            if (!s_Loaded.Remove(unit))
            {
                Log.Add("unfilled show " + unit);
                Engine.Post(() => finished(false));
                return;
            }
            Log.Add("show " + unit);
            ConsoleHost.Out.WriteLine("[ads] playing " + unit);
            s_Playing.Add(new KeyValuePair<float, Action>(Time.unscaledTime + PlaySeconds, () =>
            {
                Log.Add("end " + unit);
                ConsoleHost.Out.WriteLine("[ads] finished " + unit);
                finished(true);
            }));
        }

        static void Tick()
        {
            for (int i = 0; i < s_Playing.Count; i++)
            {
                if (s_Playing[i].Key > Time.unscaledTime) continue;
                var end = s_Playing[i].Value;
                s_Playing.RemoveAt(i--);
                end();
            }
        }
    }
}
