/*
 * Sets up a multiplayer match scene. It reads map and star settings, then starts the network
 * session as a dedicated server when there is no graphics device, as a host when the menu marked
 * hosting, and otherwise as a client. Once the server side is running it spawns the fixed central
 * asteroid, and every instance scatters decorative stars locally. Its static fields are shared
 * across the game: ships fill players and playerJoins as they join, and mapXSize and mapYSize
 * bound asteroids and stars.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;
using Unity.Netcode.Transports.UNET;


public class MPController : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives scene loads; Update clears it when leaving the match.
    /// </summary>
    public static List<GameObject> players = new List<GameObject>();
    public float numStars;
    public static float mapXSize;
    public static float mapYSize;
    public GameObject star;
    public GameObject Asteroid;
    public static int playerJoins;
    public float maxSize;
    public float minSize;
    // Start is called before the first frame update
    void Start()
    {
        // Without initialized options, no network session is started here and Options.Initialize
        // runs instead.
        if (Options.initialized) {
            numStars = Options.Multiplayer["numStars"];
            mapXSize = Options.Multiplayer["mapXSize"];
            mapYSize = Options.Multiplayer["mapYSize"];
            if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null) {
                NetworkManager.Singleton.StartServer();
                print("Server Started");
            } else if (Options.Menu.ContainsKey("isHost")) {
                print("host");
                // A host connects to itself, so the connect port and the listen port are the same
                // host port.
                NetworkManager.Singleton.GetComponent<UNetTransport>().ConnectAddress = "127.0.0.1";
                NetworkManager.Singleton.GetComponent<UNetTransport>().ConnectPort = int.Parse(Options.Menu["hostPort"]);
                NetworkManager.Singleton.GetComponent<UNetTransport>().ServerListenPort = int.Parse(Options.Menu["hostPort"]);
                NetworkManager.Singleton.StartHost();
            } else {
                print("client");
                NetworkManager.Singleton.GetComponent<UNetTransport>().ConnectAddress = Options.Menu["serverIP"];
                NetworkManager.Singleton.GetComponent<UNetTransport>().ConnectPort = int.Parse(Options.Menu["serverPort"]);
                NetworkManager.Singleton.StartClient();
            }
        } else {
            Options.Initialize();
        }
        // Checked after the session starts, so only a server or host spawns the central asteroid.
        if (NetworkManager.Singleton.IsServer) {
            spawnCenterAsteroid();
        }
        
        // Stars are not networked, so each machine scatters its own random set within ±mapXSize by
        // ±mapYSize.
        for (int i = 0; i < numStars; i++) {
            float size = Random.Range(minSize, maxSize);
            GameObject temp = Instantiate(star, new Vector3(Random.Range(-mapXSize, mapXSize), Random.Range(-mapYSize, mapYSize), 0), Quaternion.identity, transform);
            temp.transform.localScale = Vector3.one * size;
        }
    }
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            NetworkManager.Singleton.Shutdown();
            // The static state is reset before returning to the menu, and playerJoins goes back to
            // 0 so PlayerId numbering restarts in the next match.
            players.Clear();
            playerJoins = 0;
            SceneManager.LoadScene("MainMenu");
        }
    }

    void spawnCenterAsteroid() {
        GameObject temp = Instantiate(Asteroid, Vector3.zero, Quaternion.identity);
        temp.GetComponent<MPAsteroid>().Size.Value = MPAsteroid.Sizes.Chungus;
        temp.GetComponent<NetworkObject>().Spawn(); 
    }
}
