/*
 * Every 0.1 seconds, tilts each line of the text on this object by a small random angle around the
 * line's middle, and scales each visible character by a random factor around its own centre. Awake
 * finds the text component, and OnEnable and OnDisable hook the TextMeshPro text-changed event,
 * whose handler only raises a flag. Start launches the coroutine that does all the work. Each pass
 * the coroutine reads the unmodified vertex positions, writes the shaken result into its own
 * buffers and sends those to the mesh, so the shake never builds up from pass to pass. The flag
 * tells it to rebuild those buffers when the text changes.
 */
using UnityEngine;
using System.Collections;

namespace TMPro.Examples
{   

    public class VertexShakeB : MonoBehaviour
    {

        private TMP_Text m_TextComponent;
        /// <summary>
        /// Set by ON_TEXT_CHANGED and cleared by the coroutine once it has resized its vertex
        /// buffers to the new mesh.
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
            // The subscription lives only while the object is enabled, and OnDisable removes it,
            // so the static event list does not keep calling a disabled component.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }


        void OnDisable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }


        // Use this for initialization
        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }


        void ON_TEXT_CHANGED(Object obj)
        {
            // The event fires for every TextMeshPro object in the scene, so only changes to this
            // object's own text raise the flag.
            if (obj as TMP_Text == m_TextComponent)
                hasTextChanged = true;
        }


        /// <summary>
        /// Method to animate vertex positions of a TMP Text object.
        /// </summary>
        IEnumerator AnimateVertexColors()
        {
            // Need to force the text object to be generated so we have valid data to work with right from the start.
            m_TextComponent.ForceMeshUpdate();

            TMP_TextInfo textInfo = m_TextComponent.textInfo;

            // Starts empty and is sized on the first pass, because hasTextChanged is set to true
            // just below.
            Vector3[][] copyOfVertices = new Vector3[0][];

            hasTextChanged = true;

            while (true)
            {
                // Allocate new vertices
                if (hasTextChanged)
                {
                    // The outer array only grows, so a longer array is kept when the text later
                    // needs fewer sub-meshes.
                    if (copyOfVertices.Length < textInfo.meshInfo.Length)
                        copyOfVertices = new Vector3[textInfo.meshInfo.Length][];

                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        int length = textInfo.meshInfo[i].vertices.Length;
                        // Each buffer matches its sub-mesh's current vertex count, so the four
                        // writes per character below stay in range.
                        copyOfVertices[i] = new Vector3[length];
                    }

                    hasTextChanged = false;
                }

                int characterCount = textInfo.characterCount;

                // If No Characters then just yield and wait for some text to be added
                if (characterCount == 0)
                {
                    // With no characters there is nothing to shake, so the loop checks again every
                    // quarter second.
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }
                
                for (int i = 0; i < textInfo.lineCount; i++)
                {
                    int firstCharacter = textInfo.lineInfo[i].firstCharacterIndex;
                    int lastCharacter = textInfo.lineInfo[i].lastCharacterIndex;

                    // Centre of the line's box, from the bottom-left of its first character and
                    // the top-right of its last; for example, (0,0) and (100,20) give (50,10).
                    Vector3 lineMiddle = (textInfo.characterInfo[firstCharacter].bottomLeft + textInfo.characterInfo[lastCharacter].topRight) / 2;

                    // One rotation per line per pass, so every character on the line turns
                    // together. Quaternion.Euler takes degrees, so the tilt is at most a quarter
                    // degree either way.
                    Quaternion rotation = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));

                    for (int j = firstCharacter; j <= lastCharacter; j++)
                    {
                        // Characters that are not visible, such as spaces, are skipped.
                        if (!textInfo.characterInfo[j].isVisible)
                            continue;

                        // materialReferenceIndex picks the sub-mesh that holds this character, and
                        // vertexIndex is the first of its four quad vertices.
                        int materialIndex = textInfo.characterInfo[j].materialReferenceIndex;
                        int vertexIndex = textInfo.characterInfo[j].vertexIndex;

                        Vector3[] vertices = textInfo.meshInfo[materialIndex].vertices;
                        // Vertices 0 and 2 are opposite corners of the quad, so their average is
                        // the character's centre.
                        Vector3 charMid = (vertices[vertexIndex + 0] + vertices[vertexIndex + 2]) / 2;


                        // Shifting the quad so its centre is at the origin makes the scale below
                        // act about the character's own centre.
                        copyOfVertices[materialIndex][vertexIndex + 0] = vertices[vertexIndex + 0] - charMid;
                        copyOfVertices[materialIndex][vertexIndex + 1] = vertices[vertexIndex + 1] - charMid;
                        copyOfVertices[materialIndex][vertexIndex + 2] = vertices[vertexIndex + 2] - charMid;
                        copyOfVertices[materialIndex][vertexIndex + 3] = vertices[vertexIndex + 3] - charMid;

                        float randomScale = Random.Range(0.95f, 1.05f);

                        // The random factor 0.95–1.05 stretches or shrinks offsets from the
                        // centre; for example, an offset of 10 becomes 10.5 at 1.05.
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one * randomScale);

                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);

                        // Puts the scaled quad back at the character's place before the line
                        // rotation.
                        copyOfVertices[materialIndex][vertexIndex + 0] += charMid;
                        copyOfVertices[materialIndex][vertexIndex + 1] += charMid;
                        copyOfVertices[materialIndex][vertexIndex + 2] += charMid;
                        copyOfVertices[materialIndex][vertexIndex + 3] += charMid;


                        // Shifting to the line middle makes the rotation pivot there, so the whole
                        // line tilts as one piece instead of each glyph spinning alone.
                        copyOfVertices[materialIndex][vertexIndex + 0] -= lineMiddle;
                        copyOfVertices[materialIndex][vertexIndex + 1] -= lineMiddle;
                        copyOfVertices[materialIndex][vertexIndex + 2] -= lineMiddle;
                        copyOfVertices[materialIndex][vertexIndex + 3] -= lineMiddle;

                        matrix = Matrix4x4.TRS(Vector3.one, rotation, Vector3.one);

                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);


                        // Moves the rotated quad back from line-middle space into mesh space.
                        copyOfVertices[materialIndex][vertexIndex + 0] += lineMiddle;
                        copyOfVertices[materialIndex][vertexIndex + 1] += lineMiddle;
                        copyOfVertices[materialIndex][vertexIndex + 2] += lineMiddle;
                        copyOfVertices[materialIndex][vertexIndex + 3] += lineMiddle;
                        
                    }
                }
                
                for (int i = 0; i < textInfo.meshInfo.Length; i++)
                {
                    // Only the mesh gets the copied vertices, and meshInfo keeps the originals, so
                    // the next pass starts again from unshaken positions.
                    textInfo.meshInfo[i].mesh.vertices = copyOfVertices[i];
                    // Uploads the changed sub-mesh at index i so the new positions are drawn.
                    m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
                }

                // Gives about ten shake updates per second.
                yield return new WaitForSeconds(0.1f);
            }
        }

    }
}
