// Stand-in for the Unity engine API (not Unity; renders nothing): declares UnityEngine.SceneManagement,
// which the scripts import without using anything from it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
