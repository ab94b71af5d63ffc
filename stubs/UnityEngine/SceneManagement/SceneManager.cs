// Stand-in for Unity's UnityEngine.SceneManagement namespace: src imports it (ui_popup.cs) but calls nothing in it; the stand-in has one scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
