/*
 * Base for the road pieces, which spawn their successor when the player enters them. OnEnable
 * shows a random number of child segments, from 1 to all of them. The last shown segment becomes
 * interfaceTF, where the next piece is placed. When the player leaves, the piece adds its segment
 * count to the score and starts its "destroy" animation. It then hides itself after that many
 * seconds, so subclasses can return it to their static reuse list.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class RoadTile : MonoBehaviour
{
    // 圆柱的列表
    public static List<Transform> columns = new List<Transform>();

    // 记录已经生成过的可复用的砖块
    protected static List<RoadTile> zhis = new List<RoadTile>();
    /// <summary>
    /// Each subclass adds itself to its own list on hiding, and the pieces placed before or after
    /// it take from that list.
    /// </summary>
    protected static List<RoadTile> xies = new List<RoadTile>();
    protected static List<RoadTile> wans = new List<RoadTile>();

    /// <summary>
    /// 游戏道具
    /// </summary>
    public GameObject[] game;
    private PlayerController player;
    private Animator animator;
    //已生成砖块实例的次数
    protected int tilelength;

    // 方向可以确认是因为父类只是在自己方向下添加子对象
    // 用的是 interfaceTF.position与rotation，
    // 所以start子对象都是同一个方向

    // 用于生成子对象的空对象
    public Transform[] roadTiles;
    // 方向接口
    protected Transform interfaceTF;
    // 记录砖块上的圆柱
    protected Transform column;

    /// <summary>
    /// 生成砖块
    /// </summary>
    protected abstract void InstanceTile();

    /// <summary>
    /// Hides every child segment, so OnEnable can show a fresh count next time.
    /// </summary>
    protected virtual void HiddenTile()
    {
        foreach (var tile in roadTiles)
        {
            tile.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 进入砖块检测
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            InstanceTile();
        }
    }

    /// <summary>
    /// 退出后延时隐藏砖块
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // A piece of 3 segments adds 3 points and hides after 3 seconds.
            Invoke("HiddenTile", tilelength);
            animator.SetBool("destroy", true);
            GameUI.gameUI.UpDateCore(tilelength);
        }
    }

    /// <summary>
    /// gameObject.SetActive(true);时调用
    /// </summary>
    private void OnEnable()
    {
        // The integer Random.Range excludes its upper bound. With 3 segments, tilelength is 1, 2
        // or 3.
        tilelength = Random.Range(1, roadTiles.Length + 1);
        for (int i = 0; i < tilelength; i++)
        {
            roadTiles[i].gameObject.SetActive(true);
        }
        // The next piece attaches at the last visible segment.
        interfaceTF = roadTiles[tilelength - 1];
        animator.SetBool("destroy", false);
    }

    /// <summary>
    /// 玩家控制器
    /// </summary>
    protected virtual void Awake()
    {
        // animator is found here, because OnEnable uses it right after Awake.
        animator = GetComponent<Animator>();
        player = FindObjectOfType<PlayerController>();
    }
}
