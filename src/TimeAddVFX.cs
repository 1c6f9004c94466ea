/*
 * Plays a particle effect that flies from the in-game time text to the score text over one second,
 * with a slightly jittered midpoint. It then stops and returns itself to the BombExp pool.
 */
using UnityEngine;

public class TimeAddVFX : MonoBehaviour
{
    public ParticleSystem par;
    private float myAddTime;

    public void SetUp()
    {
        par.Play();
        Vector3[] path = new Vector3[3];
        path[0] = InGameUI.Instance.timeText.transform.position;
        path[1] = new Vector3(path[0].x + Random.Range(-0.1f, 0.1f), path[0].y + Random.Range(-0.1f, 0.1f), 0);
        path[2] = InGameUI.Instance.myScoreText.transform.position;
        iTween.MoveTo(gameObject, iTween.Hash("path", path, "easetype", "linear", "time", 1f, "oncomplete", "OnCollected"));
    }

    public void OnCollected()
    {
        par.Stop();
        par.Clear();
        // Despawns only if the pool reports this transform as spawned, so an object not taken from
        // the pool is left in place.
        if (PoolManager.Pools["BombExp"].IsSpawned(transform))
        {
            PoolManager.Pools["BombExp"].Despawn(transform);
        }

    }
}
