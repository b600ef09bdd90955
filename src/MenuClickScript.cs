/*
 * Menu button handlers that store the player's choices in the shared Options dictionaries and load
 * the chosen scene; MPController later reads these values to start the session. Connect and Host
 * only record settings, while Multiplayer loads the match scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuClickScript : MonoBehaviour
{

    public InputField serverIP;
    public InputField serverPort;
    public InputField hostPort;
    public InputField playerName;

    public void Start() {
        // Prefills each field from earlier entries and leaves it empty when no value has been
        // stored.
        serverIP.text = Options.Menu.ContainsKey("serverIP") ? Options.Menu["serverIP"] : "";
        serverPort.text = Options.Menu.ContainsKey("serverPort") ? Options.Menu["serverPort"] : "";
        hostPort.text = Options.Menu.ContainsKey("hostPort") ? Options.Menu["hostPort"] : "";
        playerName.text = Options.Menu.ContainsKey("playerName") ? Options.Menu["playerName"] : "";
    }
    public void Singleplayer() {
        Options.gameMode = Options.gameModes.Singleplayer;
        SceneManager.LoadScene("SingleplayerGame");
    }
    public void Multiplayer(int spawnLocation) {
        Options.gameMode = Options.gameModes.Multiplayer;
        Options.Menu["playerName"] = playerName.text.Trim();
        // The index picks one of the four quadrant spawn points used by the ship.
        Options.Multiplayer["spawnLocation"] = spawnLocation;
        SceneManager.LoadScene("MultiplayerGame");
    }

    public void Connect() {
        Options.Menu["serverIP"] = serverIP.text.Trim();
        Options.Menu["serverPort"] = serverPort.text.Trim();
        // Hosting is signalled by the presence of the isHost key alone: Host adds it with an empty
        // value and Connect removes it.
        Options.Menu.Remove("isHost");
    }

    public void Host() {
        Options.Menu["hostPort"] = hostPort.text.Trim();
        Options.Menu["isHost"] = "";
    }

    public void Restart() {
        Options.gameMode = Options.gameModes.Singleplayer;
        SceneManager.LoadScene("SingleplayerGame");
    }

    public void Menu() {
        SceneManager.LoadScene("MainMenu");
    }

    public void QuitGame() {
        print("QUIT");
        Application.Quit();
    }
}
