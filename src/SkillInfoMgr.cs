/*
 * Builds a grid of skill rows for a stage, one row per goods entry, each cloned from a template
 * and filled with the item's icon, name and description. Rows from the previous call are destroyed
 * first, and the grid is asked to reposition.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class SkillInfoMgr : Singleton<SkillInfoMgr>
{
    /// <summary>
    /// Hides the base singleton's Instance and reads and writes mInstance directly.
    /// </summary>
    public static new SkillInfoMgr Instance
    {
        get { return mInstance; }
        set { mInstance = value; }
    }
    public SkillInfos skillInfoPre;
    public UIGrid grid;   
    
    private List<SkillInfos> skillInfosList = new List<SkillInfos>();

    public void SetUp(int chapter, int level)
    {
        Clear();
        Stage stage = ResourcesMgr.Instance.GetStage(chapter, level);
        List<StageGoods> goodsList = stage.GetGoodsList();
     
        foreach (StageGoods sg in goodsList)
        {
            GameObject information = Instantiate(skillInfoPre.gameObject);
            // The local scale and position are copied after reparenting, so each clone matches the
            // template's layout under the grid.
            information.transform.parent = grid.transform;
            information.transform.localScale = skillInfoPre.transform.localScale;
            information.transform.localPosition = skillInfoPre.transform.localPosition;
            // Clones are activated explicitly, because the template is deactivated after the first
            // fill.
            information.SetActive(true);

            SkillInfos skillInfos = information.GetComponent<SkillInfos>();
            
            Goods goods = ResourcesMgr.Instance.GetGoods(sg.Id);
            Item item = ResourcesMgr.Instance.GetItem(goods.ItemId);
            skillInfos.SetUp(item.Img, item.Name, item.Description);
            skillInfosList.Add(skillInfos);
        }
        grid.repositionNow = true;
        skillInfoPre.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroyed objects compare equal to null in Unity, so entries left from earlier clears are
    /// skipped.
    /// </summary>
    private void Clear()
    {
        foreach (SkillInfos skillInfo in skillInfosList)
        {
            if (skillInfo != null)
            {
                Destroy(skillInfo.gameObject);
            }
        }  
    }

	// Use this for initialization
	void Start () {
	}
}
