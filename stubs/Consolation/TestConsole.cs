// Stand-in for Consolation.TestConsole (Consolation in-game debug console): a plain component with no console.
using UnityEngine;

namespace Consolation
{
    public class TestConsole : MonoBehaviour { }
}
