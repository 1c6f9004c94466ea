/*
 * Shows one mission's icon and text, and gives the icon's world position as a flight target.
 */
using UnityEngine;

public class MissionShower : MonoBehaviour {

    public UISprite mySpr;
    public UILabel myText;

    public void SetUp(string spr, string text)
    {
        mySpr.spriteName = spr;
        myText.text = text;
    }

    public Vector3 SprPos()
    {
        return mySpr.transform.position;
    }
}
