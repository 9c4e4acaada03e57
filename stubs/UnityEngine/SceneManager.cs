// Stand-in for UnityEngine.SceneManagement (Unity engine): src/ only imports the namespace; there are no scenes here.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
