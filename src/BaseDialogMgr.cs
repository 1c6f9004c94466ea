/*
 * Holds one shared list of dialogs; Put skips a dialog already listed, so each dialog appears at
 * most once.
 */
using System.Collections.Generic;

public class BaseDialogMgr
{
    public static readonly BaseDialogMgr INSTANCE = new BaseDialogMgr();

    private List<BaseDialog> dialogList = new List<BaseDialog>();

    public void Put(BaseDialog dialog)
    {
        if (!dialogList.Contains(dialog))
        {
            dialogList.Add(dialog);
        }
    }

    public void Remove(BaseDialog dialog)
    {
        dialogList.Remove(dialog);
    }

    public void Clear()
    {
        dialogList.Clear();
    }
}
