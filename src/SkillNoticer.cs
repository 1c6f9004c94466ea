/*
 * A component whose Start and Update have empty bodies and do nothing.
 */
using UnityEngine;

public class SkillNoticer : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
