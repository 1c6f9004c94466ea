/*
 * Shows one owned item's icon and amount. A null item hides both and disables the collider, so the
 * slot cannot be clicked. OpenPropInfo shows the PropInfo tooltip for the stored item and punches
 * the button.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{
    public UISprite propSprite;
    public UILabel propNumber;
    public BoxCollider boxCollider;
    public PropInfo propInfo;

    public GameObject bgObj;//按钮

    private PlayerItem _playerItem;

    public void SetUp(PlayerItem playerItem)
    {
        propInfo.gameObject.SetActive(false);
        if (playerItem != null)
        {
            _playerItem = playerItem;
            Item item = ResourcesMgr.Instance.GetItem(playerItem.ItemId);
            SetActive(true);
            propSprite.spriteName = item.Img;
            propNumber.text = "x " + playerItem.Amount.ToString();
        }
        else
        {
            SetActive(false);
        }
    }

    void SetActive(bool active)
    {
        propSprite.gameObject.SetActive(active);
        propNumber.gameObject.SetActive(active);
        boxCollider.enabled = active;
    }

	// Use this for initialization
	void Start () {
	
	}

    public void OpenPropInfo()
    {
        propInfo.SetUp(_playerItem, transform);
        ButtonAnim();
    }

    /// <summary>
    /// Stops the running named punch and resets the scale first, so repeated clicks restart the
    /// tween instead of stacking it. The new punch starts 0.01 s later.
    /// </summary>
    void ButtonAnim()
    {
        iTween.StopByName(bgObj, bgObj.name);
        bgObj.transform.localScale = Vector3.one;
        Invoke("ButtonAnim1", 0.01f);
    }

    void ButtonAnim1()
    {
        iTween.PunchScale(bgObj, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.1f), "time", 1.5f, "name", bgObj.name));
    }
}
