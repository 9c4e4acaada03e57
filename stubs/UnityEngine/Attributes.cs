// Stand-in for the UnityEngine serialization attributes (Unity engine): markers read by the stand-in Instantiate.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
