/*
 * Server-simulated asteroid for the networked game. The server gives it an initial push or spin,
 * copies its transform and rigidbody motion into network variables every frame, and tracks hit
 * points. When bullets wear it down, the server credits the shooter and spawns smaller pieces.
 * Clients never simulate it; they load the replicated values once in Start and then apply each
 * change through the OnValueChanged handlers. Size must be set before the object is spawned,
 * because Start reads it to choose scale, physics constraints and health.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;

public class MPAsteroid : NetworkBehaviour
{
    public GameObject asteroid;
    public int numSplit;
    public float minPush;
    public float maxPush;
    public float minTorque;
    public float maxTorque;
    /// <summary>
    /// Written only by the server; clients read these to mirror the asteroid's motion.
    /// </summary>
    public NetworkVariable<Vector3> Position = new NetworkVariable<Vector3>();
    public NetworkVariable<Vector3> Rotation = new NetworkVariable<Vector3>();
    public NetworkVariable<Vector2> Velocity = new NetworkVariable<Vector2>();
    public NetworkVariable<float> AngularVelocity = new NetworkVariable<float>();
    public NetworkVariable<int> Health = new NetworkVariable<int>();
    public NetworkVariable<Sizes> Size = new NetworkVariable<Sizes>();
    private Rigidbody2D rb;

    /// <summary>
    /// Order matters: scale, health and splitting all use the integer value, and splitting steps
    /// down one size at a time.
    /// </summary>
    public enum Sizes
    {
        Small,
        Medium,
        Big,
        Chungus
    }
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        
        
        if (Size.Value == Sizes.Chungus) {
            transform.localScale = new Vector3(5, 5, 1);
            // The Chungus is frozen in place and only rotates.
            rb.constraints = RigidbodyConstraints2D.FreezePosition;

        } else {
            // Scale is 1/(3 - size): Small gives 1/3, Medium 1/2 and Big 1. Chungus takes the
            // other branch because 3 - 3 would give an infinite scale.
            transform.localScale = new Vector3(1f / (3 - (int)Size.Value), 1f / (3 - (int)Size.Value), 1);
        }
        if (NetworkManager.Singleton.IsServer)
        {
            if (Size.Value != Sizes.Chungus) {
                rb.AddForce(new Vector2(Random.Range(minPush, maxPush), Random.Range(minPush, maxPush)));
                rb.AddTorque(Random.Range(minTorque, maxTorque));
            } else {
                rb.angularVelocity = 10;
            }
            Position.Value = transform.position;
            Rotation.Value = transform.rotation.eulerAngles;
            Velocity.Value = rb.velocity;
            AngularVelocity.Value = rb.angularVelocity;
            // Small takes 1 hit, Medium 2 and Big 3; the Chungus takes 1000.
            Health.Value = Size.Value <= Sizes.Big ? (int)Size.Value + 1 : 1000;
        }
        else
        {
            // Clients apply the current snapshot first and then subscribe, so later updates
            // overwrite it.
            transform.position = Position.Value;
            transform.rotation = Quaternion.Euler(Rotation.Value);
            rb.velocity = Velocity.Value;
            rb.angularVelocity = AngularVelocity.Value;

            Position.OnValueChanged += onPositionChanged;
            Rotation.OnValueChanged += onRotationChanged;
            Velocity.OnValueChanged += onVelocityChanged;
            AngularVelocity.OnValueChanged += onAngularVelocityChanged;
        }        
    }

    // Update is called once per frame
    void Update()
    {
        if (NetworkManager.Singleton.IsServer) {
            Position.Value = transform.position;
            Rotation.Value = transform.rotation.eulerAngles;
            Velocity.Value = rb.velocity;
            AngularVelocity.Value = rb.angularVelocity;
            // Leaves a 10-unit margin past the map edge: with mapXSize 50, the asteroid is
            // destroyed once |x| exceeds 60.
            if (Mathf.Abs(transform.position.x) > MPController.mapXSize + 10 || Mathf.Abs(transform.position.y) > MPController.mapYSize + 10) {
                Destroy(gameObject);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        
        // Only the server resolves hits, so health and score change in one place.
        if (NetworkManager.Singleton.IsServer && collision.gameObject.tag == "Bullet") {
            
            Health.Value -= 1;
            if (Health.Value <= 0) {
                // The shot's Owner is used as an index into MPController.players, which relies on
                // list position matching the PlayerId handed out at join.
                MPController.players[collision.gameObject.GetComponent<MPShotController>().Owner.Value].GetComponent<MPShipController>().PlayerScore.Value += 1;

                if (Size.Value > Sizes.Small) {
                    for (int i = 0; i < numSplit; i++) {
                        GameObject temp = Instantiate(asteroid, new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), transform.position.z), Quaternion.Euler(0, 0, Random.Range(0f, 360f)));
                        // Each piece is one size smaller, and its Size is set before Spawn so that
                        // its Start sees the right size.
                        temp.GetComponent<MPAsteroid>().Size.Value = Size.Value - 1;
                        temp.GetComponent<NetworkObject>().Spawn();
                    }
                }
                // Besides the split pieces, a destroyed Big asteroid also spawns one more asteroid
                // at the origin.
                if (Size.Value == Sizes.Big) {
                    GameObject temp = Instantiate(asteroid, Vector3.zero, Quaternion.identity);
                    temp.GetComponent<MPAsteroid>().Size = Size;
                    temp.GetComponent<NetworkObject>().Spawn();
                }
                Destroy(gameObject);
            }
            // The bullet is consumed on every hit, whether or not the asteroid survives.
            Destroy(collision.gameObject);
        }
    }

    /// <summary>
    /// Client-side handlers; each one applies the server's latest value to the local transform or
    /// rigidbody.
    /// </summary>
    void onPositionChanged(Vector3 oldPos, Vector3 newPos)
    {
        transform.position = newPos;
    }

    void onRotationChanged(Vector3 oldRot, Vector3 newRot)
    {
        transform.rotation = Quaternion.Euler(newRot);
    }
    void onVelocityChanged(Vector2 oldVel, Vector2 newVel) {
        rb.velocity = newVel;
    }
    void onAngularVelocityChanged(float oldVel, float newVel) {
        rb.angularVelocity = newVel;
    }
}
