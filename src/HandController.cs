/*
 * Draws an arm from the current pivot column to the player. LookAt moves the object onto the first
 * entry of RoadTile.columns with z set to 0. It sets the sprite's length to the distance to the
 * player, turns toward the player, and sets a flag that keeps FixedUpdate re-aiming it. StopLookAt
 * clears the flag and shrinks the sprite to zero.
 */
using UnityEngine;


public class HandController : MonoBehaviour
{
    public static HandController hand;
    private Transform playerTF;
    private SpriteRenderer sr;

    public Transform SrTF { get; private set; }

    private bool isLook;


    /// <summary>
    /// 手方向对准玩家
    /// </summary>
    public void LookAt()
    {
        // The distance is measured before the move, from the player to the column.
        float dis = Vector3.Distance(playerTF.position, RoadTile.columns[0].position);
        transform.position = RoadTile.columns[0].position;
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        //设置手臂的长度
        isLook = true;
        sr.size = new Vector2(0.1f, dis);

        // Vector3.forward is passed as the up hint, so the arm's local up stays along the z axis
        // in this 2D view.
        transform.LookAt(playerTF, Vector3.forward);
    }

    /// <summary>
    /// 重置关闭听方向
    /// </summary>
    public void StopLookAt()
    {
        isLook = false;
        sr.size = Vector2.zero;
    }
    private void Start()
    {
        hand = this;

        playerTF = FindObjectOfType<PlayerController>().transform;
        sr = GetComponentInChildren<SpriteRenderer>();
        SrTF = sr.transform;
    }

    private void FixedUpdate()
    {
        if (isLook)
            transform.LookAt(playerTF, Vector3.forward);
    }
}
