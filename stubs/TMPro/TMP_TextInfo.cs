// Stand-in for TextMesh Pro (TMPro): the mesh data of a laid-out text: TMP_TextInfo, per character
// TMP_CharacterInfo (where its four vertices start, whether it shows) and per material
// TMP_MeshInfo (the vertex colours); TMP_VertexDataUpdateFlags, which part of the mesh data to
// hand on.
using System;
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    [Flags]
    public enum TMP_VertexDataUpdateFlags
    {
        Colors32 = 1
    }
}
