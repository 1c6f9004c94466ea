/*
 * Tooltip for an item: it shows the item's name and description 20 units right of and 100 below
 * the prop's local position. A null item leaves it unchanged, and Sure hides it.
 */
using UnityEngine;

public class PropInfo : MonoBehaviour {
    public UILabel nameLabel;
    public UILabel infoLabel;
	// Use this for initialization
	void Start () {
	
	}

    public void SetUp(PlayerItem playerItem, Transform propTransform)
    {
        if (playerItem != null)
        {
            gameObject.SetActive(true);

            gameObject.transform.localPosition = propTransform.localPosition + new Vector3(20, -100.0F, 0);

            Item item = ResourcesMgr.Instance.GetItem(playerItem.ItemId);
            nameLabel.text = item.Name;
            infoLabel.text = item.Description;
        }
    }

    public void Sure()
    {
        gameObject.SetActive(false);
    }
}
