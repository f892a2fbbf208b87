/*
 * Makes each line of a TextMesh Pro text jitter by rewriting its mesh vertices about ten times a
 * second, from a coroutine started in Start. Awake caches the text component. OnEnable and
 * OnDisable hook the global text-changed event, and its handler only raises a flag; the coroutine
 * reads that flag to resize its per-mesh vertex buffers. Each tick, every visible character is
 * scaled about its own center by a random factor, then the whole line is rotated about its
 * midpoint by one small random angle. The vertex arrays in textInfo are only read, so the
 * distortions never add up from tick to tick.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace TMPro.Examples
{
    public class VertexShakeB : MonoBehaviour
    {
        private TMP_Text m_TextComponent;

        /// <summary>
        /// Set by ON_TEXT_CHANGED and cleared by the coroutine once its buffers match the current
        /// meshes.
        /// </summary>
        private bool hasTextChanged;

        public float AngleMultiplier = 1.0f;
        public float SpeedMultiplier = 1.0f;
        public float CurveScale = 1.0f;


        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }

        void OnEnable()
        {
            // Subscribe to event fired when text object has been regenerated.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }

        void OnDisable()
        {
            // UnSubscribe to event fired when text object has been regenerated.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }

        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }

        void ON_TEXT_CHANGED(Object obj)
        {
            // The event fires for every TMP text object, so this reference check stops other texts
            // from triggering a rebuild here.
            if (obj == m_TextComponent)
                hasTextChanged = true;
        }

        /// <summary>
        /// Method to shake the vertex positions of a TMP Text object.
        /// </summary>
        /// <returns></returns>
        IEnumerator AnimateVertexColors()
        {
            // Force an update of the mesh to get valid mesh bounds.
            m_TextComponent.ForceMeshUpdate();

            // Get a reference to the text info of the text object.
            TMP_TextInfo textInfo = m_TextComponent.textInfo;
           
            // Starts with no buffers; forcing hasTextChanged below makes the first pass allocate
            // one per mesh.
            Vector3[][] originalVertices = new Vector3[0][];

            hasTextChanged = true;

            

            while (true)
            {
                if (hasTextChanged)
                {
                    // There is one mesh per material, so this grows the outer array when the text
                    // now uses more materials; it never shrinks.
                    if (originalVertices.Length < textInfo.meshInfo.Length)
                    {
                        originalVertices = new Vector3[textInfo.meshInfo.Length][];
                    }

                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        int size = textInfo.meshInfo[i].vertices.Length;
                        // Reallocated on every change because the vertex count follows the text.
                        // The new arrays are zero-filled, and only the quads of visible characters
                        // are written below.
                        originalVertices[i] = new Vector3[size];
                    }

                    hasTextChanged = false;
                }
               
                // Visibility is checked per character further down. This branch only covers text
                // with no characters, which is polled every quarter second without touching the
                // meshes.
                int totalVisibleCharacters = textInfo.characterCount; // Get # of Visible Character in text object
                if (totalVisibleCharacters == 0)
                {
                    yield return new WaitForSeconds(0.25f);
                }
                else
                { 

                    int lineCount = textInfo.lineCount;

                    for (int i = 0; i < lineCount; i++)
                    {
                        int firstCharIndex = textInfo.lineInfo[i].firstCharacterIndex;
                        int lastCharIndex = textInfo.lineInfo[i].lastCharacterIndex;
                    
                        // Midpoint of the line's box, from the first character's bottom-left
                        // corner to the last character's top-right corner. For example, (0,-5) and
                        // (100,15) give (50,5), the pivot for this line's rotation.
                        Vector3 lineMiddle = (textInfo.characterInfo[firstCharIndex].bottomLeft + textInfo.characterInfo[lastCharIndex].topRight) / 2;

                        // Rotate

                        Quaternion rotation = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));

                        // The range is inclusive. All characters in it share the one angle of up
                        // to ±0.25 degrees chosen above, so the line tilts as one piece.
                        for (int j = firstCharIndex; j <= lastCharIndex; j++)
                        {
                            // Skip characters that are not visible.
                            if (!textInfo.characterInfo[j].isVisible)
                                continue;

                            // Get the index of the mesh used by this character.
                            int materialIndex = textInfo.characterInfo[j].materialReferenceIndex;

                            // Get the index of the first vertex of this character.
                            int vertexIndex = textInfo.characterInfo[j].vertexIndex;

                            // Read from the untouched arrays of textInfo, not from the buffer, so
                            // each tick starts from the undistorted layout. Vertices 0 and 2 are
                            // opposite corners, so their average is the quad's center.
                            Vector3[] sourceVertices = textInfo.meshInfo[materialIndex].vertices;

                            // Determine the center point of each character.
                            Vector2 charMid = (sourceVertices[vertexIndex] + sourceVertices[vertexIndex + 2]) / 2;

                            // Need to translate all 4 vertices of the character to aligned with middle of character / baseline.
                            // This is needed so the matrix TRS is applied at the origin for each character.
                            Vector3 offset = charMid;
                           
                            // Centering the quad on the origin makes the scale below grow or
                            // shrink it in place instead of moving it toward or away from the
                            // text's origin.
                            originalVertices[materialIndex][vertexIndex + 0] = sourceVertices[vertexIndex + 0] - offset;
                            originalVertices[materialIndex][vertexIndex + 1] = sourceVertices[vertexIndex + 1] - offset;
                            originalVertices[materialIndex][vertexIndex + 2] = sourceVertices[vertexIndex + 2] - offset;
                            originalVertices[materialIndex][vertexIndex + 3] = sourceVertices[vertexIndex + 3] - offset;

                            // Setup the Matrix for the scale
                            float zoom = Random.Range(0.95f, 1.05f);

                            // A zoom between 0.95 and 1.05 changes each quad's size by up to 5
                            // percent; at 1.05, a corner 10 units from the center moves to 10.5.
                            // The translation argument also adds one unit on each axis.
                            Matrix4x4 matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one * zoom);

                            originalVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 0]);
                            originalVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 1]);
                            originalVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 2]);
                            originalVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 3]);
                       
                            // Add back the character offset after applying the scaling.

                            originalVertices[materialIndex][vertexIndex + 0] +=  offset;
                            originalVertices[materialIndex][vertexIndex + 1] +=  offset;
                            originalVertices[materialIndex][vertexIndex + 2] +=  offset;
                            originalVertices[materialIndex][vertexIndex + 3] +=  offset;

                            // Translate the characters to the line center point.

                            originalVertices[materialIndex][vertexIndex + 0] -= lineMiddle;
                            originalVertices[materialIndex][vertexIndex + 1] -= lineMiddle;
                            originalVertices[materialIndex][vertexIndex + 2] -= lineMiddle;
                            originalVertices[materialIndex][vertexIndex + 3] -= lineMiddle;

                            // Setup the Matrix for the rotation
                            matrix = Matrix4x4.TRS(Vector3.one, rotation, Vector3.one);

                            // The vertices were shifted by lineMiddle first, so this turns the
                            // whole line about its midpoint. At the full 0.25 degrees, a corner 50
                            // units right of it moves about 0.22 units vertically.
                            originalVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 0]);
                            originalVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 1]);
                            originalVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 2]);
                            originalVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(originalVertices[materialIndex][vertexIndex + 3]);

                            // Translate back to the vertices to their original position after the rotate

                            originalVertices[materialIndex][vertexIndex + 0] += lineMiddle;
                            originalVertices[materialIndex][vertexIndex + 1] += lineMiddle;
                            originalVertices[materialIndex][vertexIndex + 2] += lineMiddle;
                            originalVertices[materialIndex][vertexIndex + 3] += lineMiddle; 
                        }



                    }


                    // Push the modified vertices to the meshes.
                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        // Every material's mesh gets the buffer, including one with no visible
                        // characters, whose vertices stay zero. UpdateGeometry then hands mesh i
                        // back to the text component.
                        textInfo.meshInfo[i].mesh.vertices = originalVertices[i];
                        m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
                    }
                    // Waiting 0.1 seconds gives about ten shakes per second, whatever the frame
                    // rate.
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }
}
