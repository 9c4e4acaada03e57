// Stand-in for the Cinemachine namespace (Unity Cinemachine package): src/ only imports it, so one empty camera-brain type makes the namespace exist.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour { }
}
