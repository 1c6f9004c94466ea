/*
 * Holds references to ForzenButtonObj, FireButtonObj and AjustButtonObj; SetButton and Update have
 * empty bodies.
 */
using UnityEngine;

public class SkillButtonController : MonoBehaviour
{
    public GameObject ForzenButtonObj;
    public GameObject FireButtonObj;
    public GameObject AjustButtonObj;


    public void SetButton ()
    {
	}
	
	void Update ()
    {
	}
}
