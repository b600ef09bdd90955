// Stand-ins for Unity's UI, scene management and rendering modules: only what the game and the example call.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Text
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // The scene is loaded at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGLCore, Null }
}
