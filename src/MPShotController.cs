using UnityEngine;
using Unity.Netcode;

public class MPShotController : NetworkBehaviour
{
    public float speed;
    public NetworkVariable<Vector2> Velocity = new NetworkVariable<Vector2>();
    public NetworkVariable<int> Owner = new NetworkVariable<int>();

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody2D>().velocity = (Vector2)transform.up * speed + Velocity.Value;
    }

    // Update is called once per frame
    void Update()
    {
        if (NetworkManager.Singleton.IsServer) {
            if (Mathf.Abs(transform.position.x) > MPController.mapXSize + 10 || Mathf.Abs(transform.position.y) > MPController.mapYSize + 10) {
                Destroy(gameObject);
            }
        }
    }
}
