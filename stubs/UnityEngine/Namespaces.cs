// Stand-in for the UnityEngine.Networking and UnityEngine.Animations namespaces (Unity engine): src only imports them (`using`), so one empty type each keeps those lines valid.
namespace UnityEngine.Networking
{
    /// <summary>Not called by src; present only so the namespace exists.</summary>
    public sealed class UnityWebRequest { }
}

namespace UnityEngine.Animations
{
    /// <summary>Not called by src; present only so the namespace exists.</summary>
    public sealed class PositionConstraint { }
}
