/*
 * Player ship for the networked game with owner-side movement. The owning client reads input,
 * moves and clamps its own ship, and reports position, rotation and velocity to the server every
 * frame through a server RPC; other clients copy the resulting network variables. The server
 * handles shots, collisions, respawns, score and a spawn shield. It pushes respawns back through a
 * client RPC because the owner never reads its own Position variables. Start registers the ship in
 * MPController.players and, on the server, assigns its PlayerId from the join counter.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity.Netcode;
using Unity.Collections;

public class MPShipController : NetworkBehaviour
{

    public float rotateSpeed = 10;
    public float thrust = 1;
    public float boostThrust = 1;
    /// <summary>
    /// Server-written copies of the owner's motion, applied on non-owners each Update.
    /// </summary>
    public NetworkVariable<Vector3> Position = new NetworkVariable<Vector3>();
    public NetworkVariable<Vector3> Rotation = new NetworkVariable<Vector3>();
    public NetworkVariable<Vector2> Velocity = new NetworkVariable<Vector2>();
    public NetworkVariable<FixedString64Bytes> PlayerName = new NetworkVariable<FixedString64Bytes>();
    public NetworkVariable<int> PlayerId = new NetworkVariable<int>();
    public NetworkVariable<int> PlayerScore = new NetworkVariable<int>();
    public NetworkVariable<bool> ShieldEnabled = new NetworkVariable<bool>();
    private Rigidbody2D rb;
    private GameObject shield;
    public GameObject MPShot;
    public Text playerNameText;
    public Text playerScoreText;
    public Text deathMessage;
    public GameObject tempAsteroid;
    public float fireDelay;
    private float nextFire;
    public float mapXSize;
    public float mapYSize;
    // Start is called before the first frame update
    void Start()
    {
        if (Options.initialized) {
            mapXSize = Options.Multiplayer["mapXSize"];
            mapYSize = Options.Multiplayer["mapYSize"];
        } else {
            Options.gameMode = Options.gameModes.Multiplayer;
        }
        rb = GetComponent<Rigidbody2D>();
        // The second child is taken as the shield object.
        shield = transform.GetChild(1).gameObject;
        if (IsOwner) {
            Camera.main.GetComponent<CameraController>().myShip = this.gameObject;
            // The name goes to the server because only the server writes PlayerName; the owner
            // shows it locally at once.
            SubmitNameServerRpc(Options.Menu["playerName"]);
            playerNameText.text = Options.Menu["playerName"];
            playerScoreText = GameObject.Find("Score").GetComponent<Text>();
            GetComponentInChildren<Canvas>().worldCamera = Camera.main;

            // Places the ship at a quadrant centre: with mapXSize 40 and mapYSize 30, case 1 gives
            // (20, 15). Any other value leaves the prefab position.
            switch (Options.Multiplayer["spawnLocation"]) {
                case 0 : transform.position = new Vector3(-mapXSize/2, mapYSize/2, 0); break;
                case 1 : transform.position = new Vector3(mapXSize/2, mapYSize/2, 0); break;
                case 2 : transform.position = new Vector3(-mapXSize/2, -mapYSize/2, 0); break;
                case 3 : transform.position = new Vector3(mapXSize/2, -mapYSize/2, 0); break;
            }
            // Reports the chosen spawn point so other players see it before the first Move.
            SubmitPositionServerRpc(transform.position, transform.rotation, rb.velocity);

            deathMessage = GameObject.Find("Main Camera/Canvas/DeathMessage").GetComponent<Text>();

            
            PlayerScore.OnValueChanged += playerScoreChanged;
        }
        else
        {
            playerNameText.text = PlayerName.Value.ToString();
        }
        // Every instance registers, on the server and on clients. The server's list order must
        // line up with PlayerId for shot owners to resolve.
        MPController.players.Add(gameObject);

        
        if (NetworkManager.Singleton.IsServer) {
            ShieldEnabled.Value = true;
            // Five seconds of shield after joining; the ship's edge collider is only enabled when
            // the shield drops.
            StartCoroutine(Utilities.SetTimeout(5, delegate
            {
                ShieldEnabled.Value = false;
                GetComponent<EdgeCollider2D>().enabled = true;
            }));
            
            // The first ship after a reset gets id 0, the next 1, and so on.
            PlayerId.Value = MPController.playerJoins;
            MPController.playerJoins++;
        }
        // playerIdChanged keeps this name current if the id changes later.
        name = $"player {PlayerId.Value}";
        shield.SetActive(ShieldEnabled.Value);
        PlayerName.OnValueChanged += playerNameChanged;
        ShieldEnabled.OnValueChanged += ShieldEnabledChanged;
        PlayerId.OnValueChanged += playerIdChanged;
    }

    // Update is called once per frame
    void Update()
    {
        if (IsOwner) {
            Move();
            // At least fireDelay seconds must pass between shots; nextFire holds the earliest time
            // of the next one.
            if (Input.GetKeyDown(KeyCode.Space) && Time.time > nextFire) {
                Shoot();
                nextFire = Time.time + fireDelay;
            }
            if (Input.GetKeyDown(KeyCode.Return)) {
                GameObject temp = Instantiate(tempAsteroid, new Vector3(transform.position.x, transform.position.y + 5, transform.position.z), Quaternion.identity);
                temp.GetComponent<NetworkObject>().Spawn();
            }
            if (Input.GetKeyDown(KeyCode.M)) {
                // Toggles the shield locally only; nothing is sent to the server.
                shield.SetActive(!shield.activeSelf);
            }
        } else {
            // Non-owners snap to the replicated state each frame rather than simulating.
            transform.position = Position.Value;
            transform.rotation = Quaternion.Euler(Rotation.Value);
            rb.velocity = Velocity.Value;
        }
    }

    /// <summary>
    /// Rotation and thrust are scaled by Time.deltaTime, so both are per second. Forward force is
    /// (thrust + boostThrust × Boost) × Vertical.
    /// </summary>
    void Move() {
        //rotate the player left and right
        transform.Rotate(new Vector3(0, 0, -Input.GetAxis("Horizontal")) * rotateSpeed * Time.deltaTime);

        //move the player forwards and backwards
        rb.AddRelativeForce(new Vector2(0, (thrust + boostThrust * Input.GetAxis("Boost"))) * Input.GetAxis("Vertical") * Time.deltaTime);

        // Clamps the ship to ±mapXSize and ±mapYSize and zeroes only the velocity component that
        // pushes into the wall, so the ship can still slide along it.
        if (transform.position.x > mapXSize) {
            transform.position = new Vector3(mapXSize, transform.position.y, 0);
            rb.velocity = new Vector2(0, rb.velocity.y);
        } else if (transform.position.x < -mapXSize) {
            transform.position = new Vector3(-mapXSize, transform.position.y, 0);
            rb.velocity = new Vector2(0, rb.velocity.y);
        }
        if (transform.position.y > mapYSize) {
            transform.position = new Vector3(transform.position.x, mapYSize, 0);
            rb.velocity = new Vector2(rb.velocity.x, 0);
        } else if (transform.position.y < -mapYSize) {
            transform.position = new Vector3(transform.position.x, -mapYSize, 0);
            rb.velocity = new Vector2(rb.velocity.x, 0);
        }

        // Sent every frame; the server only stores the values.
        SubmitPositionServerRpc(transform.position, transform.rotation, rb.velocity);
    }

    [ServerRpc]
    void SubmitPositionServerRpc(Vector3 position, Quaternion rotation, Vector2 velocity) {
        Position.Value = position;
        Rotation.Value = rotation.eulerAngles;
        Velocity.Value = velocity;
    }

    void Shoot() {
        // The shot appears 5 units ahead along the ship's local up axis and inherits the ship's
        // velocity.
        SubmitShotServerRpc(transform.TransformPoint(Vector3.up * 5), transform.rotation, rb.velocity);
    }

    [ServerRpc]
    void SubmitShotServerRpc(Vector3 position, Quaternion rotation, Vector2 velocity) {
        GameObject temp = Instantiate(MPShot, position, rotation);
        temp.GetComponent<NetworkObject>().Spawn();
        // Velocity and Owner are written after Spawn; Owner is the PlayerId later used to credit
        // kills.
        temp.GetComponent<MPShotController>().Velocity.Value = velocity;
        temp.GetComponent<MPShotController>().Owner.Value = PlayerId.Value;
    }

    void OnTriggerEnter2D(Collider2D collision) {
        // Only the server resolves hits by bullets or asteroids.
        if (NetworkManager.Singleton.IsServer) {
            if (collision.tag == "Bullet" || collision.tag == "Asteroid") {
                // Respawns the ship at a random point anywhere on the map with no motion and
                // resets its score to 0.
                transform.position = new Vector3(Random.Range(-mapXSize, mapXSize), Random.Range(-mapYSize, mapYSize), 0);
                transform.rotation = Quaternion.identity;
                rb.velocity = Vector3.zero;

                Position.Value = transform.position;
                Rotation.Value = transform.rotation.eulerAngles;
                Velocity.Value = rb.velocity;
                PlayerScore.Value = 0;

                FixedString64Bytes deathName;

                if (collision.tag == "Bullet") {
                    // The killer's name is looked up through the shot's Owner id in
                    // MPController.players.
                    deathName = MPController.players[collision.gameObject.GetComponent<MPShotController>().Owner.Value].GetComponent<MPShipController>().PlayerName.Value;
                    Destroy(collision.gameObject);
                } else {
                    deathName = "Asteroid";
                }
                // The owner ignores the replicated Position values, so the new state has to reach
                // it through this client RPC.
                RespawnClientRpc(transform.position, transform.rotation, rb.velocity, deathName);
            }
        }
    }

    [ServerRpc]
    void SubmitNameServerRpc(FixedString64Bytes name) {
        PlayerName.Value = name;
    } 

    void playerNameChanged(FixedString64Bytes oldName, FixedString64Bytes newName) {
        playerNameText.text = newName.ToString();
    }

    [ClientRpc]
    void RespawnClientRpc(Vector3 position, Quaternion rotation, Vector2 velocity, FixedString64Bytes deathName) {
        transform.position = position;
        transform.rotation = rotation;
        rb.velocity = velocity;
        // Only the dead player's own client shows the message, which hides again after 3 seconds.
        if (IsOwner) {
            deathMessage.text = $"You died to {deathName}";
            deathMessage.gameObject.SetActive(true);
            StartCoroutine(Utilities.SetTimeout(3, delegate
            {
                deathMessage.gameObject.SetActive(false); 
            }));
            
        }
    }

    void ShieldEnabledChanged(bool oldActive, bool newActive) {
        shield.SetActive(newActive);
    }

    void playerIdChanged(int oldId, int newId) {
        name = $"player {newId}";
    }
    /// <summary>
    /// Subscribed only by the owner; it updates the on-screen score text.
    /// </summary>
    void playerScoreChanged(int oldScore, int newScore) {
        if (IsOwner) {
            print("I own " + name);
            playerScoreText.text = $"Score: {newScore}";
            print("the score works");
        }
    }
}
