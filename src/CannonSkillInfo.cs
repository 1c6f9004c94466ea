/*
 * Shows a cannon's level label and three skill values for the player's level and the next level.
 * Each slider shows the current value as a fraction of the max-level value. Refresh stores the
 * cannon and owned entry; an unowned cannon is shown at level 1. Start redraws the stored pair,
 * doing nothing until a cannon is set.
 */
using UnityEngine;

public class CannonSkillInfo : MonoBehaviour {

	public UILabel levelLabel;
	
	// 三个技能条图片
	public UISlider value1Slider;
	public UISlider value2Slider;
	public UISlider value3Slider;

	// 技能值
	public UILabel value1;
	public UILabel value2;
	public UILabel value3;

	// 下一级的技能值
	public UILabel nextValue1;
	public UILabel nextValue2;
	public UILabel nextValue3;
	
	private Cannon cannon;
	private PlayerCannon playerCannon;

	void Start () {
		Refresh ();
	}

	void Update () {
	
	}

	public void Refresh () {
		Refresh (this.cannon, this.playerCannon);
	}

	public void Refresh (Cannon cannon, PlayerCannon playerCannon) {
		if (cannon == null) {
			return;
		}
		this.cannon = cannon;
		this.playerCannon = playerCannon;

		int maxLevel = cannon.MaxLevel;

		// A cannon the player does not own is displayed at level 1.
		int plevel = playerCannon == null ? 1 : playerCannon.Level;

		// 最大等级的技能值
		CannonLevel maxCL = cannon.GetCannonLevels () [maxLevel];
		// 当前飞船等级的技能值
		CannonLevel curCL = cannon.GetCannonLevels () [plevel];

		// 刷新技能条
		value1Slider.value = curCL.GetSkillValueDic () [(int)Skill.SCOREPOWER] / maxCL.GetSkillValueDic () [(int)Skill.SCOREPOWER];
		// Each slider is the current value over the max-level value: 0.2 now and 0.5 at max gives
		// 0.4, and at max level the sliders are full.
		value2Slider.value = curCL.GetSkillValueDic () [(int)Skill.GOLDPOWER] / maxCL.GetSkillValueDic () [(int)Skill.GOLDPOWER];
		value3Slider.value = curCL.GetSkillValueDic () [11] / maxCL.GetSkillValueDic () [11];

		// 刷新上方技能值显示
		value1.text = (curCL.GetSkillValueDic () [(int)Skill.SCOREPOWER] * 100) + "%";
		// Skill values are fractions shown times 100, so 0.25 reads "25%".
		value2.text = (curCL.GetSkillValueDic () [(int)Skill.GOLDPOWER] * 100) + "%";
		value3.text = (curCL.GetSkillValueDic () [11] * 100) + "%";

		// 刷新下方技能值显示
		CannonLevel nextCL = (plevel + 1) <= maxLevel ? cannon.GetCannonLevels () [plevel + 1] : maxCL;
		nextValue1.text = (nextCL.GetSkillValueDic () [(int)Skill.SCOREPOWER] * 100) + "%";
		nextValue2.text = (nextCL.GetSkillValueDic () [(int)Skill.GOLDPOWER] * 100) + "%";
		nextValue3.text = (nextCL.GetSkillValueDic () [11] * 100) + "%";

		// 等级显示
		string level = plevel < maxLevel ? plevel + "" : "MAX";
		levelLabel.text = "LV." + level;
	}

	public Cannon Cannon
	{
		get {
			return cannon;
		}
		set {
			cannon = value;
		}
	}

	public PlayerCannon PlayerCannon
	{
		get {
			return playerCannon;
		}
		set {
			playerCannon = value;
		}
	}

}
