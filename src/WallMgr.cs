/*
 * Keeps a registry of walls and bounces a monster off the first registered wall in range by
 * reflecting its flight direction about that wall's up vector. Registering ignores duplicates, and
 * removing ignores walls not in the list.
 */
using UnityEngine;
using System.Collections.Generic;
public class WallMgr : SingletonDestroyable<WallMgr>
{
    public static WallMgr Instance
    {
        get
        {
            return mInstance as WallMgr;

        }
        set { mInstance = value; }
    }

    List<BumpWall> wallList = new List<BumpWall>();
    public void RegeistWall(BumpWall bw)
    {
        if (!this.wallList.Contains(bw))
        {
            this.wallList.Add(bw);
        }
    }

    public void DisregeistWall(BumpWall bw)
    {
        if (this.wallList.Contains(bw))
        {
            this.wallList.Remove(bw);
        }
    }


    public bool CheckWallCollsion(Monster m,ref Vector3 flyDir)
    {
        bool hasCollision = false;
        Vector3 ballCenter = m.transform.position;
        int i = 0;
        for (i = 0; i < this.wallList.Count; i++)
        {
            Vector3 wallCenter = this.wallList[i].transform.position;
            // 2500 is a squared distance, so the range is 50 units from centre to centre.
            if (Vector3.SqrMagnitude(ballCenter - wallCenter) < 2500f)
            {
                hasCollision = true;               
                break;
            }
        }

        Vector3 normalUp = Vector3.up;
       

        if (hasCollision)
        {
            // i still indexes the wall found, because the loop broke there.
            normalUp = this.wallList[i].transform.up;

            // Mirrors flyDir about that normal, e.g. (1,-1,0) off up (0,1,0) becomes (1,1,0); with
            // no wall in range flyDir is unchanged.
            flyDir = Vector3.Reflect(flyDir, normalUp);
            
        }

        return hasCollision;
    }
}
