// Stand-in for TextMesh Pro (TMPro) on the host's screen listing: a TMP text shows its text like a UI Text, a TMP input field its typed text.
using System.Runtime.CompilerServices;

namespace TMPro
{
    static class TMP_ScreenText
    {
#pragma warning disable CA2255 // registers the describer before the host runs
        [ModuleInitializer]
        internal static void Init()
            => StandIn.ScreenText.Describers.Add(c => c is TMP_Text t && t.enabled && t.text.Length > 0 ? "\"" + t.text.Replace("\n", " | ") + "\""
                : c is TMP_InputField f ? "[input \"" + f.text + "\"]" : null);
#pragma warning restore CA2255
    }
}
