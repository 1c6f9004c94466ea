/*
 * Row view that sets an icon sprite name, a name label and a description label from three strings.
 */
using UnityEngine;

public class SkillInfos : MonoBehaviour {
    public UISprite skillSprite;
    public UILabel nameLabel;
    public UILabel infoLabel;

	// Use this for initialization
	void Start () {
	
	}

    public void SetUp(string spriteStr, string nameStr, string infoStr)
    {
        skillSprite.spriteName = spriteStr;
        nameLabel.text = nameStr;
        infoLabel.text = infoStr;
    }
}
