/*
 * Straight piece. Its successor is a pooled curve when one exists, otherwise a random prefab from
 * game. The successor is mirrored at random. When hidden, it joins the straight reuse list.
 */
using UnityEngine;

public class RoadTileZhi : RoadTile
{

    protected override void HiddenTile()
    {
        zhis.Add(this);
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
        // Mirrors the successor with even odds.
        if (Random.Range(0, 2) > 0)
            g.transform.rotation = g.transform.rotation * Quaternion.Euler(0, 180, 0);
    }

    protected override void Awake()
    {
        base.Awake();
    }
}
