/*
 * Points the slime sprite and sets the animator bools for movement and death. ChangeDrection
 * rotates the "Slim" child for the given direction. It then sets only the matching bool among up,
 * down, left and right. Die clears those four and sets "die". ReStart clears "die" and returns to
 * up.
 */
using UnityEngine;
using UnityEngine.UI;

public enum Drection { up, down, left, right }

public class PlayerAnim : MonoBehaviour
{
    private Transform slimTf;
    private string[] animNames = new string[] { "up", "down", "left", "right", "die" };
    private Animator animator;

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="str"></param>
    private void AnimiPlay(string str)
    {
        // The loop stops before the last name, so "die" is never cleared here.
        for (int i = 0; i < animNames.Length - 1; i++)
        {
            animator.SetBool(animNames[i], false);
        }
        // The string must match an animator parameter name.
        animator.SetBool(str, true);
    }

    /// <summary>
    /// 死亡动画
    /// </summary>
    public void Die()
    {
        // Leaves "die" to be set on its own below.
        for (int i = 0; i < animNames.Length - 1; i++)
        {
            animator.SetBool(animNames[i], false);
        }
        animator.SetBool("die", true);
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void ReStart()
    {
        animator.SetBool("die", false);
        // 初始是up
        ChangeDrection(Drection.up);
    }

    /// <summary>
    /// 改变玩家方向
    /// </summary>
    /// <param name="drection"></param>
    public void ChangeDrection(Drection drection)
    {
        switch (drection)
        {
            case Drection.up:
                slimTf.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case Drection.down:
                slimTf.localEulerAngles = new Vector3(0, 0, 180);
                break;
            case Drection.left:
                slimTf.localEulerAngles = new Vector3(0, 0, 270);
                break;
            case Drection.right:
                // The 180 degree x rotation mirrors the sprite, unlike the other three directions.
                slimTf.localEulerAngles = new Vector3(180, 0, 90);
                break;
            default:
                break;
        }
        // The enum names match the first four animator bools, so ToString picks the right
        // parameter.
        AnimiPlay(drection.ToString());
    }


    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        slimTf = transform.Find("Slim");
    }
}
