// Stand-in for the Unity engine (UnityEngine.UnityException, TextMesh): the engine's exception type and the 3D text component, which holds its text.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
