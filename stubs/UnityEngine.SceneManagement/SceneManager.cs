// Stand-in for Unity's scene manager: the scenes are the builders in EngineHost.Scenes, and a load takes
// effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => EngineHost.Scenes.Count;
        public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.activeScene };
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex);
    }
}
