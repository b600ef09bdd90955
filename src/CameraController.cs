/*
 * Each frame, centres the camera on myShip's x and y, keeping its own z, once myShip is set.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject myShip;

    // Update is called once per frame
    void Update()
    {
        if (myShip != null) {
            transform.position = new Vector3(myShip.transform.position.x, myShip.transform.position.y, transform.position.z);
        }
    }
}
