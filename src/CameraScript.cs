using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Follows one object each frame at a fixed depth; thingToFollow must be assigned or LateUpdate
/// throws.
/// </summary>
public class CameraScript : MonoBehaviour
{
    /// <summary>
    /// Running in LateUpdate moves the camera after the target has moved this frame, avoiding a
    /// one-frame lag.
    /// </summary>
    [SerializeField]
    private GameObject thingToFollow;

    // Update is called once per frame
    void LateUpdate()
    {
        //the camera will only follow the player on the x and y axis, never changing it's angle or zooming in/out
        transform.position = new Vector3(thingToFollow.transform.position.x, thingToFollow.transform.position.y, -10);
    }
}
