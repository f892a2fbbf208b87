/*
 * Builds a one-text scene in which VertexShakeB shakes a TextMesh Pro text, then compares the
 * vertices the mesh shows with the laid-out vertices kept in textInfo. ShakingText starts each
 * test: it resets the engine, and its single Step lays the text out and applies the first shake.
 * AssertShaken checks each shown quad against its laid-out quad, and the facts check when a new
 * shake comes and how the buffers grow.
 */
using System;
using StandIn;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;

// S5: VertexShakeB shaking a TextMesh Pro text.
public class TextShakeTests
{
    static TextMeshProUGUI ShakingText(string s)
    {
        Engine.Reset();
        Engine.BeginScene();
        var text = new GameObject("Title", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        text.text = s;
        text.gameObject.AddComponent<VertexShakeB>();
        Engine.EndScene();
        Engine.Step();
        return text;
    }

    /// <summary>
    /// Clones the displayed vertices so a later shake cannot change a snapshot taken earlier.
    /// </summary>
    static Vector3[] Shown(TMP_Text text) => (Vector3[])text.textInfo.meshInfo[0].mesh.vertices.Clone();

    // Each visible character's quad is its laid-out quad scaled by 0.95-1.05 and turned by the one angle
    // (at most 0.25 degrees) its line shares, so the shape is kept and the quad has moved.
    static void AssertShaken(TMP_Text text, Vector3[] layout, Vector3[] shown)
    {
        var info = text.textInfo;
        for (int l = 0; l < info.lineCount; l++)
        {
            float? lineAngle = null;
            for (int c = info.lineInfo[l].firstCharacterIndex; c <= info.lineInfo[l].lastCharacterIndex; c++)
            {
                if (!info.characterInfo[c].isVisible) continue;
                int v = info.characterInfo[c].vertexIndex;
                // The bottom edge runs from corner v to v+3 and the side from v to v+1; the angle
                // is measured from the x axis, so the laid-out bottom is taken to be horizontal.
                Vector3 bottom = layout[v + 3] - layout[v], side = layout[v + 1] - layout[v];
                Vector3 bottom2 = shown[v + 3] - shown[v], side2 = shown[v + 1] - shown[v];
                float scale = bottom2.magnitude / bottom.magnitude;
                float angle = Mathf.Atan2(bottom2.y, bottom2.x) * Mathf.Rad2Deg;
                Assert.InRange(scale, 0.95f, 1.05f);
                Assert.InRange(angle, -0.2501f, 0.2501f);
                Assert.True(((Quaternion.Euler(0, 0, angle) * side) * scale - side2).magnitude < 1e-3f, "quad keeps its shape");
                // Rotating and scaling about the first corner would leave that corner in place, so
                // this check needs a real shift of more than 0.5 units.
                Assert.True((shown[v] - layout[v]).magnitude > 0.5f, "quad moved");
                // Invisible characters, such as the space in "AB C", are skipped, so each visible
                // character is compared with the last visible one on its line.
                Assert.InRange(angle, (lineAngle ?? angle) - 1e-3f, (lineAngle ?? angle) + 1e-3f);
                lineAngle = angle;
            }
        }
    }

    [Fact]
    public void EachTenthOfASecondTheCharactersShakeAnewFromTheirLayout()
    {
        var text = ShakingText("AB C\nDE");
        var layout = (Vector3[])text.textInfo.meshInfo[0].vertices.Clone();
        var first = Shown(text);
        AssertShaken(text, layout, first);

        // Half the interval has passed, so the mesh still shows the first shake.
        Engine.Run(0.05f);
        Assert.Equal(first, Shown(text));

        // After 0.15 s in all, a new shake has replaced the first, and the layout buffer itself is
        // left as it was.
        Engine.Run(0.1f);
        var second = Shown(text);
        Assert.NotEqual(first, second);
        Assert.Equal(layout, text.textInfo.meshInfo[0].vertices);
        AssertShaken(text, layout, second);
    }

    [Fact]
    public void ALongerTextGetsBuffersForAllItsCharacters()
    {
        var text = ShakingText("AB");
        text.text = "ABCDEFG";
        Engine.Run(0.1f);

        var shown = Shown(text);
        // A two-character text grown to seven characters has four vertices per character shaken:
        // 28.
        Assert.Equal(7 * 4, shown.Length);
        AssertShaken(text, text.textInfo.meshInfo[0].vertices, shown);
    }
}
