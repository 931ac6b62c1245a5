/*
 * Starting piece of every run, reachable through a static field set in Awake. Its successor is a
 * pooled curve when one exists, otherwise a random prefab from game. The successor is mirrored at
 * random. ResetTile clears the columns and puts the start piece back at its fixed spawn point.
 */
using UnityEngine;

public class RoadTileStart : RoadTile
{
    public static RoadTileStart startTile;

    protected override void HiddenTile()
    {
        base.HiddenTile();
    }

    protected override void InstanceTile()
    {
        GameObject g;
        // Reuse takes the oldest hidden curve before instantiating a new one.
        if (wans.Count > 0)
        {
            g = wans[0].gameObject;
            wans.Remove(wans[0]);
        }
        else
        {
            g = Instantiate(game[Random.Range(0, game.Length)]);
        }

        g.transform.position = interfaceTF.position;
        g.transform.rotation = interfaceTF.rotation;
        g.SetActive(true);
        // 随机反转
        if (Random.Range(0, 2) > 0)
            g.transform.rotation = g.transform.rotation * Quaternion.Euler(0, 180, 0);
    }

    /// <summary>
    /// 重新开始游戏时调用
    /// </summary>
    public static void ResetTile()
    {
        columns.Clear();
        // Relies on startTile, which is set in Awake.
        startTile.transform.position = new Vector3(0, -0.5f, 0);
        startTile.transform.rotation = Quaternion.identity;
        startTile.gameObject.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();
        startTile = this;
    }
}
