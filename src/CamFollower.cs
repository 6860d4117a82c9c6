/*
 * Keeps the camera at a fixed offset from the player, every frame while isCamMove is set or once
 * through UpdatePos.
 */
using UnityEngine;

public class CamFollower : MonoBehaviour
{
    public Player player;

    private Vector3 offset = new Vector3(3.75f, -0.6f, -10);

    void Update()
    {
        if (player.isCamMove)
        {
            transform.position = player.transform.position + offset;
        }
    }
    public void UpdatePos()
    {
        transform.position = player.transform.position + offset;
    }
}
