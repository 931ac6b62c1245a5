/*
 * Slanted piece. Its successor is a pooled curve when one exists, otherwise a random prefab from
 * game. Unlike the other kinds it never mirrors the successor. When hidden, it joins the slanted
 * reuse list.
 */
using UnityEngine;

public class RoadTileXie : RoadTile
{
    protected override void HiddenTile()
    {
        xies.Add(this);
        base.HiddenTile();
    }

    protected override void InstanceTile()
    {
        GameObject g;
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
    }

    protected override void Awake()
    {
        base.Awake();
    }
}
