/*
 * Moves the player forward each physics step and swings it around a column while the mouse is
 * held. A press within 2 units of the first column in RoadTile.columns starts TurnIE. TurnIE waits
 * until the column is level with or behind the player, then sets the swing speed and side, snaps
 * the rotation and sets isTurn. FixedUpdate then calls Turn instead of Running. Release ends the
 * swing, updates the animation direction and removes the used column. Any collision kills the
 * player.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController player;
    private float wanSpeed;
    private float Speed { get => GameData.speed; }
    /// <summary>
    /// In the player's local space, a positive y means the column is still ahead and a positive x
    /// means it lies to the right.
    /// </summary>
    private Vector3 ColumnPivotPoint { get => transform.InverseTransformPoint(RoadTile.columns[0].position); }
    private float rotateSpeed;
    private PlayerAnim playerAnim;
    private bool isTurn, isHand;


    /// <summary>
    /// 获取玩家方向
    /// </summary>
    /// <returns></returns>
    private Drection GetDrection()
    {
        // For example, -90 normalises to 270, which falls in the right range.
        float z = transform.eulerAngles.z;
        while (z >= 360)
            z -= 360;
        while (z < 0)
            z += 360;

        if (z > 45 && z <= 135)
            return Drection.left;
        else if (z > 135 && z <= 225)
            return Drection.down;
        else if (z > 225 && z <= 315)
            return Drection.right;
        else
            return Drection.up;
    }

    /// <summary>
    /// 上移加速度
    /// </summary>
    private void Running()
    {
        transform.position += transform.up * Speed;
    }

    /// <summary>
    /// 蛇转弯的准备过程
    /// </summary>
    private IEnumerator TurnIE()
    {
        AudioController.audioController.PlayAudio(EffectClip.hand);
        // Polls every 0.02 seconds until the column is no longer ahead.
        while (ColumnPivotPoint.y > 0)
        {
            yield return new WaitForSeconds(0.02f);
        }

        float dis = Vector3.Distance(transform.position, RoadTile.columns[0].position);
        // The angular step shrinks with the radius. For example, Speed 0.02 at distance 1.6 gives
        // 0.02*80/1.6 = 1 degree per FixedUpdate.
        wanSpeed = Speed * 80 / dis;
        Quaternion endQua = HandController.hand.SrTF.rotation;

        // A column on the right gives a negative angle around forward, which is a clockwise swing.
        // The snapped heading turns the other way from the column-on-the-left case.
        if (ColumnPivotPoint.x > 0)
        {
            rotateSpeed = -wanSpeed;
            endQua = endQua * Quaternion.Euler(0, 0, 90);
        }
        else
        {
            rotateSpeed = wanSpeed;
            endQua = endQua * Quaternion.Euler(0, 0, -90);
        }
        // 设置旋转后的角度
        transform.rotation = endQua;
        isTurn = true;
    }

    /// <summary>
    /// 转弯
    /// </summary>
    private void Turn()
    {
        transform.RotateAround(RoadTile.columns[0].position, Vector3.forward, rotateSpeed);
    }

    public void ReStart()
    {
        transform.position = Vector3.zero;
        transform.eulerAngles = Vector3.zero;

        playerAnim.ReStart();

        // Disabling the component stops Update and FixedUpdate until PlayerStart enables it again.
        enabled = false;
    }

    /// <summary>
    /// 玩家死亡时调用
    /// </summary>
    private void Die()
    {
        // Stops a pending TurnIE, so the turn cannot start after death.
        StopAllCoroutines();
        isTurn = isHand = false;
        playerAnim.Die();
        AudioController.audioController.Stop();
        AudioController.audioController.PlayAudio(EffectClip.die);
        GameUI.gameUI.Die();

        HandController.hand.StopLookAt();
        enabled = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Die();
    }

    private void Awake()
    {
        player = this;
        playerAnim = GetComponent<PlayerAnim>();
    }

    /// <summary>
    /// 按下鼠标时执行
    /// </summary>
    private void Update()
    {
        // isHand blocks a second pull while one is in progress. The columns check guards the
        // columns[0] access below.
        if (Input.GetMouseButtonDown(0) && RoadTile.columns.Count > 0 && !isHand)
        {
            // 必须在圆柱的半径上才能拉
            if (Vector3.Distance(transform.position, RoadTile.columns[0].position) < 2)
            {
                isHand = true;
                StartCoroutine(TurnIE());
            }
        }
        else if (Input.GetMouseButtonUp(0) && isTurn)
        {
            // Release only acts once isTurn is set. A release during TurnIE's wait is ignored, so
            // the swing then lasts until the next release.
            isHand = isTurn = false;
            StopAllCoroutines();
            playerAnim.ChangeDrection(GetDrection());
            // Removes the used column, so the next column becomes columns[0].
            RoadTile.columns.Remove(RoadTile.columns[0]);
            HandController.hand.StopLookAt();
        }
    }

    private void FixedUpdate()
    {
        if (!isTurn)
            Running();
        else
            Turn();

        if (isHand)
            HandController.hand.LookAt();
    }
}
