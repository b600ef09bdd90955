using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Button handlers for restarting singleplayer or returning to the main menu.
/// </summary>
public class SinglePlayerClick : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Restart() {
        // The mode is set before the scene loads so the new scene starts in singleplayer.
        Options.gameMode = Options.gameModes.Singleplayer;
        SceneManager.LoadScene("SingleplayerGame");
    }

    public void Menu() {
        SceneManager.LoadScene("MainMenu");
    }
}
