// Stand-in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI with a text layout of one quad per visible character, and the text-changed event.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex, vertexIndex;
        public Vector3 bottomLeft, topRight;
    }

    public struct TMP_LineInfo
    {
        public int firstCharacterIndex, lastCharacterIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int characterCount, lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { mesh = new Mesh(), vertices = new Vector3[0] } };
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36;
        [NonSerialized] TMP_TextInfo m_TextInfo;

        public virtual string text
        {
            get => m_text;
            set { if (m_text == (value ?? "")) return; m_text = value ?? ""; ForceMeshUpdate(); }
        }

        public TMP_TextInfo textInfo { get { if (m_TextInfo == null) ForceMeshUpdate(); return m_TextInfo; } }

        // Lays the text out from the rect's top-left corner: every character gets a box half the font size wide and the
        // font size high, lines go down by the font size; a visible character gets a quad (bottom-left, top-left,
        // top-right, bottom-right) in the one mesh. Then the text-changed event is raised.
        public void ForceMeshUpdate()
        {
            var info = m_TextInfo ??= new TMP_TextInfo();
            var r = rectTransform != null ? rectTransform.rect : new Rect();
            float w = m_fontSize * 0.5f, h = m_fontSize;
            var chars = new TMP_CharacterInfo[m_text.Length];
            var lines = new List<TMP_LineInfo>();
            var vertices = new List<Vector3>();
            int line = 0, column = 0;
            for (int i = 0; i < m_text.Length; i++)
            {
                if (lines.Count == line) lines.Add(new TMP_LineInfo { firstCharacterIndex = i });
                var bl = new Vector3(r.xMin + column * w, r.yMax - (line + 1) * h, 0);
                chars[i] = new TMP_CharacterInfo { isVisible = !char.IsWhiteSpace(m_text[i]), vertexIndex = vertices.Count, bottomLeft = bl, topRight = bl + new Vector3(w, h, 0) };
                if (chars[i].isVisible)
                    vertices.AddRange(new[] { bl, bl + new Vector3(0, h, 0), bl + new Vector3(w, h, 0), bl + new Vector3(w, 0, 0) });
                var l = lines[line]; l.lastCharacterIndex = i; lines[line] = l;
                column++;
                if (m_text[i] == '\n') { line++; column = 0; }
            }
            info.characterCount = m_text.Length;
            info.characterInfo = chars;
            info.lineCount = lines.Count;
            info.lineInfo = lines.ToArray();
            info.meshInfo[0].vertices = vertices.ToArray();
            info.meshInfo[0].mesh.vertices = vertices.ToArray();
            TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
        }

        // Hands a mesh of this text back for drawing; nothing is drawn here, so only its bounds are brought up to date.
        public void UpdateGeometry(Mesh mesh, int index) => mesh.RecalculateBounds();
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class FastAction<A>
    {
        readonly List<Action<A>> m_Delegates = new List<Action<A>>();
        public void Add(Action<A> rhs) { if (!m_Delegates.Contains(rhs)) m_Delegates.Add(rhs); }
        public void Remove(Action<A> rhs) => m_Delegates.Remove(rhs);
        public void Call(A a) { foreach (var d in m_Delegates.ToArray()) d(a); }
        internal void Clear() => m_Delegates.Clear();
    }

    public static class TMPro_EventManager
    {
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();
        static TMPro_EventManager() { StandIn.Engine.ResetHandlers += TEXT_CHANGED_EVENT.Clear; }
    }
}
