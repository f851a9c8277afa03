// Stand-in for Unity's UnityEngine.SceneManagement: scenes are the start program's builders, by name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => (name ?? "").GetHashCode();
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static Scene GetSceneByName(string name) => new Scene { name = name };
    }
}
