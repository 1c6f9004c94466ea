/*
 * Flies a time bonus particle along a short three-point path to a fixed spot near the top left. On
 * arrival it adds its time to the game and returns itself to the BombExp pool.
 */
using UnityEngine;

public class TimeAddBonus : MonoBehaviour
{
    public ParticleSystem par;
    private float myAddTime;
    private float oriSize;

    public void SetUp(float time)
    {
        // Bonuses under 0.3 get the smaller particle size of 30, and all others get 55.
        if (time < 0.3f)
        {
            par.startSize = 30;
        }
        else
        {
            par.startSize = 55;
        }
        par.Play();
        myAddTime = time;
        Vector3[] path = new Vector3[3];
        path[0] = transform.position;
        // The middle point is a random offset from the start, with x within ±100 and y from -20 to
        // 100, so each flight curves differently.
        path[1] = new Vector3(path[0].x + Random.Range(-100f, 100f), path[0].y + Random.Range(-20f, 100f), -3);
        path[2] = new Vector3(-200, BackgroundHeightAdaption.CameraHeight - 40f, -3);
        gameObject.tag = "TimeAddBonus";
        iTween.MoveTo(gameObject, iTween.Hash("path", path, "easetype", "linear", "time", 1f, "oncomplete", "OnCollected"));
    }

    public void OnCollected()
    {
        // The TimeAddBonus tag marks the object only while it is in flight.
        gameObject.tag = "Untagged";
        par.Stop();
        par.Clear();
        GameStateController.Instance.AddTime(myAddTime);
        if (PoolManager.Pools["BombExp"].IsSpawned(transform))
        {
            PoolManager.Pools["BombExp"].Despawn(transform);
        }

    }
}
