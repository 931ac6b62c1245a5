/*
 * Curve piece that carries the column the player swings around. When the player enters, it places
 * either a straight piece or a slanted piece with even odds, reusing from the matching list when
 * possible. It then adds its own column to RoadTile.columns. When hidden, it joins the curve reuse
 * list.
 */
using UnityEngine;

public class RoadTileWan : RoadTile
{
    protected override void HiddenTile()
    {
        wans.Add(this);
        base.HiddenTile();
    }

    protected override void InstanceTile()
    {
        GameObject g;

        //生成弯时随便生成一种弯
        if (Random.Range(0, 2) == 0)
        {
            // game[0] pairs with the straight list and game[1] with the slanted list, so their
            // prefabs must be in that order.
            if (zhis.Count > 0)
            {
                g = zhis[0].gameObject;
                zhis.Remove(zhis[0]);
            }
            else
                g = Instantiate(game[0]);
        }
        else
        {
            if (xies.Count > 0)
            {
                g = xies[0].gameObject;
                xies.Remove(xies[0]);
            }
            else
            {
                g = Instantiate(game[1]);
            }
        }
    

        g.transform.position = interfaceTF.position;
        g.transform.rotation = interfaceTF.rotation;

   
      
        g.SetActive(true);
        // The column becomes a pivot only once the player has entered this curve.
        columns.Add(column);

        // Mirrors the next piece when this curve shows exactly 2 segments.
        if (tilelength == 2)
            g.transform.rotation = g.transform.rotation * Quaternion.Euler(0, 180, 0);
    }

    protected override void Awake()
    {
        base.Awake();

        column = transform.Find("column");
      
    }
}
