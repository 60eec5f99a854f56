/*
 * Keeps the camera on the player each frame at a fixed offset.
 */
using UnityEngine;
using Dorterex.SuperTiled2Unity;

// ########################################################################
// Controller which keeps camera in focus with player
public class CameraController : MonoBehaviour
{
    private GameObject player;
    private Vector3 offset;

	void Start () 
    {
        this.player = GameUtils.GetPlayerController().gameObject;
	}

	/// <summary>
	/// LateUpdate runs after every Update, so this offset of 0.24 up and 10 back uses the player's
	/// position for this frame.
	/// </summary>
	void LateUpdate ()
    {
        this.transform.localPosition = this.player.transform.localPosition + new Vector3(0, 0.24f, -10);
    }
}
