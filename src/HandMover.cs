/*
 * Bobs this object up and down around a base position with a cosine of time; Start uses the
 * object's placed position as the base, and SetPos moves it.
 */
using UnityEngine;

public class HandMover : MonoBehaviour
{
    float deltaY;
    Vector3 oriPos;
    public bool isUI;


    void Start()
    {
        SetPos(transform.position);
    }

    public void SetPos(Vector3 pos)
    {
        this.oriPos = pos;
        this.transform.position = pos;
    }

    void Update()
    {
        if (isUI)
        {
            // The amplitude is 0.05 units for UI objects and 30 otherwise; at 5 rad/s one bob
            // takes about 1.26 s.
            this.transform.position = this.oriPos + new Vector3(0, Mathf.Cos(Time.time * 5) * 0.05f, 0);
        }
        else
        {
            this.transform.position = this.oriPos + new Vector3(0, Mathf.Cos(Time.time * 5) * 30, 0);
        }
    }



}
