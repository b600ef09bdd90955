// Plays the Unity player's part: builds the game's scenes, runs the frames and takes a player's input from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Unity.Netcode;
using Unity.Netcode.Transports.UNET;

public static class Program
{
    public static void Main(string[] args)
    {
        // Set before Boot is built, so code reading the device type from the first frame sees Null
        // under -nographics.
        SystemInfo.graphicsDeviceType = args.Contains("-nographics") ? GraphicsDeviceType.Null : GraphicsDeviceType.OpenGLCore;
        // Load calls Build, so this is assigned before the first Load.
        Engine.Build = Build;
        Engine.Load("Boot");
        // The first pass plays an empty line, so the settled start is printed before any input;
        // once Engine.Quit is set no further line is read.
        for (string line = ""; line != null && !Engine.Quit; line = Console.ReadLine()) {
            Play(line);
        }
    }

    // One line of input, then the frames that let what it loaded or made start, then what the player sees.
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.FirstOrDefault() == "type") {
            // The text is everything after the second space, kept unchanged because this split
            // keeps empty entries: "type playerName  Ace " gives " Ace ", and a missing text gives
            // "".
            GameObject.Find(words[1]).GetComponent<InputField>().text = line.Split(' ', 3).ElementAtOrDefault(2) ?? "";
        } else if (words.FirstOrDefault() == "click") {
            // Takes the first object, in scene order, whose first MonoBehaviour has a public
            // method of that name; later words become int arguments, so "click Multiplayer 1"
            // calls Multiplayer(1).
            var script = Engine.Objects.Select(o => o.GetComponent<MonoBehaviour>()).First(b => b?.GetType().GetMethod(words[1]) != null);
            script.GetType().GetMethod(words[1]).Invoke(script, words.Skip(2).Select(w => (object)int.Parse(w)).ToArray());
        } else {
            // A number sets the frame count (the last one wins), name=value holds an axis for all
            // of them, a KeyCode name presses a key, and other words are ignored: "25
            // Horizontal=1" is 25 frames at Horizontal 1.
            int frames = 1;
            foreach (var w in words) {
                if (int.TryParse(w, out var n)) frames = n;
                else if (w.Contains('=')) Input.axes[w.Split('=')[0]] = float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture);
                else if (Enum.TryParse<KeyCode>(w, out var key)) Input.keysDown.Add(key);
            }
            for (int i = 0; i < frames; i++) {
                Engine.Frame();
                // Keys count as pressed only in the line's first frame.
                Input.keysDown.Clear();
            }
            Input.axes.Clear();
        }
        // Runs until no scene load is pending and every enabled behaviour of an active object has
        // had Start, so whatever the input made is printed already started.
        while (!Engine.Settled) {
            Engine.Frame();
        }
        Console.WriteLine("scene " + Engine.Scene);
        // Only spawned copies are listed, since the prefabs left Engine.Objects, e.g. "player 0
        // (-25.00, 25.00, 0.00)".
        foreach (var o in Engine.Objects.Where(o => o.GetComponent<NetworkObject>()?.IsSpawned == true)) {
            Console.WriteLine($"{o.name} {o.transform.position}");
        }
        // InputField derives from Text, so filled fields print too; empty texts and inactive
        // objects are skipped.
        foreach (var t in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != "")) {
            Console.WriteLine($"{t.name} \"{t.text}\"");
        }
    }

    static void Build(string scene)
    {
        switch (scene) {
            case "Boot":
                var init = new GameObject("Init").AddComponent<Init>();
                init.menuSceneName = "MainMenu";
                init.multiplayerSceneName = "MultiplayerGame";
                break;
            case "MainMenu":
                var menu = new GameObject("Menu").AddComponent<MenuClickScript>();
                menu.serverIP = new GameObject("serverIP").AddComponent<InputField>();
                menu.serverPort = new GameObject("serverPort").AddComponent<InputField>();
                menu.hostPort = new GameObject("hostPort").AddComponent<InputField>();
                menu.playerName = new GameObject("playerName").AddComponent<InputField>();
                break;
            case "MultiplayerGame":
                // The GameObject constructor puts each prefab into Engine.Objects; the clearing
                // below removes them while components keep references to them for Instantiate.
                var asteroid = Prefab<Collider2D>("Asteroid", "Asteroid", 1);
                var rock = asteroid.AddComponent<MPAsteroid>();
                rock.asteroid = asteroid;
                rock.numSplit = 2;
                rock.minPush = rock.minTorque = -100;
                rock.maxPush = rock.maxTorque = 100;
                // Engine.Physics treats colliders as circles as wide as the larger scale: radius
                // 0.1 for a shot, 0.5 for an asteroid.
                var shot = Prefab<Collider2D>("Shot", "Bullet", 0.2f);
                shot.AddComponent<MPShotController>().speed = 15;
                var ship = Prefab<EdgeCollider2D>("Ship", "Player", 1);
                ship.GetComponent<EdgeCollider2D>().isTrigger = true;
                // A disabled collider is left out of Engine.Physics overlap checks until it is
                // enabled; as a trigger, its contacts arrive as OnTriggerEnter2D.
                ship.GetComponent<EdgeCollider2D>().enabled = false;
                var shipController = ship.AddComponent<MPShipController>();
                shipController.rotateSpeed = 180;
                shipController.thrust = shipController.boostThrust = 250;
                shipController.fireDelay = 0.25f;
                shipController.MPShot = shot;
                shipController.tempAsteroid = asteroid;
                var shipCanvas = Child(ship, "Canvas");
                shipCanvas.AddComponent<Canvas>();
                shipController.playerNameText = Child(shipCanvas, "Name").AddComponent<Text>();
                Child(ship, "Shield");
                var star = new GameObject("Star");
                Engine.Objects.Clear(); // the prefabs stay outside the scene

                var network = new GameObject("NetworkManager");
                network.AddComponent<NetworkManager>().PlayerPrefab = ship;
                network.AddComponent<UNetTransport>();
                var camera = new GameObject("Main Camera");
                camera.transform.position = new Vector3(0, 0, -10);
                camera.AddComponent<Camera>();
                camera.AddComponent<CameraController>();
                Child(Child(camera, "Canvas"), "DeathMessage").AddComponent<Text>();
                new GameObject("Score").AddComponent<Text>();
                var controller = new GameObject("MPController").AddComponent<MPController>();
                controller.star = star;
                controller.Asteroid = asteroid;
                controller.minSize = 0.05f;
                controller.maxSize = 0.2f;
                break;
            case "SingleplayerGame":
                new GameObject("SinglePlayerClick").AddComponent<SinglePlayerClick>();
                break;
        }
    }

    // A body with a collider and a network identity.
    static GameObject Prefab<T>(string name, string tag, float scale) where T : Collider2D, new()
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.localScale = Vector3.one * scale;
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<T>();
        o.AddComponent<NetworkObject>();
        return o;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var o = new GameObject(name);
        // Registering the child on the parent lets Find paths, activeInHierarchy and Instantiate
        // follow the tree.
        o.transform.SetParent(parent.transform);
        return o;
    }
}
