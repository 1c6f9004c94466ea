/*
 * Shows and hides a dialog object, slides its Body with position tweens, and adds itself to or
 * removes itself from the shared BaseDialogMgr list.
 */
using UnityEngine;

public class BaseDialog : MonoBehaviour
{
    public GameObject Body { get; set; }

    public GameObject CloseButton { get; set; }

    public void Open()
    {
        gameObject.SetActive(true);
        if (CloseButton != null)
        {
            CloseButton.SetActive(true);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void BodyShow(Vector3 from, Vector3 to, Vector3 scale, float time, float delay)
    {
        // Body must be set before sliding, and it jumps to from so the tween starts there.
        Body.transform.localPosition = from;
        // The close button shows again once the slide-in ends.
        TweenUtil.AddTweenPosition(Body, from, to, time, delegate()
        {
            if (CloseButton != null)
            {
                CloseButton.SetActive(true);
            }
        });
    }

    public void BodyHide(Vector3 from, Vector3 to, float time)
    {
        // Close is the tween's completion callback, so the dialog is deactivated only after it
        // slides out.
        TweenUtil.AddTweenPosition(Body, from, to, time, Close);
    }

    public void PutToBaseDialogMgr()
    {
        BaseDialogMgr.INSTANCE.Put(this);
    }

    public void RemoveFromBaseDialogMgr()
    {
        BaseDialogMgr.INSTANCE.Remove(this);
    }
}
