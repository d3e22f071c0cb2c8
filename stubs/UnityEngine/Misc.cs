// Stand-in for the Unity engine (UnityEngine.UnityException, TextMesh, BoxCollider, SphereCollider, MeshCollider): the engine's exception type, the 3D text component, which holds its text, and the 3D colliders, which hold nothing (no physics runs here).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class BoxCollider : Component { }
    public sealed class SphereCollider : Component { }
    public sealed class MeshCollider : Component { }
}
