/*
 * Keeps the camera at a fixed offset from the player. PlayerController.player is set in Awake,
 * which runs before this Start.
 */
using UnityEngine;

public class MainCameraController : MonoBehaviour
{
    private Vector3 offset;
    private Transform playerTF;

    private void Start()
    {
       
        playerTF = PlayerController.player.transform;
        offset = transform.position - playerTF.position;
    }

    private void LateUpdate()
    {
        transform.position = playerTF.position + offset;
    }
}
