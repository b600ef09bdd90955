using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Init : MonoBehaviour
{
    public string menuSceneName;
    public string multiplayerSceneName;
    // Start is called before the first frame update
    void Start()
    {
        Options.Initialize();
        // A null graphics device means a headless build, which skips the menu and starts the
        // multiplayer scene directly.
        if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null) {
            SceneManager.LoadScene(multiplayerSceneName);
        } else {
            SceneManager.LoadScene(menuSceneName);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
