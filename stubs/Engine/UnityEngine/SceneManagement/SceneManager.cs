// Stand-in for the engine (UnityEngine.SceneManagement): scene loading calls the builder that the start registered
// for the scene, after destroying the objects not kept across loads.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestLoad(s => s.index == sceneBuildIndex, sceneBuildIndex.ToString());
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoad(s => s.name == sceneName || s.name == System.IO.Path.GetFileNameWithoutExtension(sceneName), sceneName);
    }
}
