/*
 * Keeps the skill crystals on the field, each a GameObject mapped to its skill, and casts skills.
 * CreateBonusAt adds a crystal. CheckBonus takes the first crystal near a point, destroys it and
 * casts its skill. ClearAllBonus removes them all.
 */
using UnityEngine;
using System.Collections.Generic;

// 技能水晶(被飞行的球撞到时施放其技能)与技能施放
public class SkillBonusMgr : SingletonDestroyable<SkillBonusMgr> {
	public static SkillBonusMgr Instance {
		get { return (SkillBonusMgr)mInstance; }
		set { mInstance = value; }
	}

	private Dictionary<GameObject, Skill> bonusDic = new Dictionary<GameObject, Skill>();

	public void CastSkill(Skill s, Vector3 from, int n) {
		// Each cast first plays the crystal effect at the source point; skills not in the switch
		// do nothing more.
		ExplosionMgr.Instance.MakeCrystalPar(from);
		switch (s) {
		case Skill.FIRE: ShootPoint.Instance.OnFire(); break;
		case Skill.BOMB: ShootPoint.Instance.OnBomb(); break;
		case Skill.ERASE: ShootPoint.Instance.OnElc(); break;
		case Skill.COLORERASE: ShootPoint.Instance.OnColorErase(); break;
		case Skill.COLORCHANGE: ShootPoint.Instance.OnChange(); break;
		case Skill.REPLACEBALL: ShootPoint.Instance.OnAny(); break;
		case Skill.ERASE2: ShootPoint.Instance.OnElc(); break;
		// FROZEN alone uses n; its third argument grows by 5 for each n.
		case Skill.FROZEN: MonsterListMgr.Instance.OnSlow(0f, 1f, 5f * n); break;
		case Skill.AJUST: MonsterListMgr.Instance.OnAjustBird(); break;
		case Skill.RANDOMSKILL: ShootPoint.Instance.RandomSkill(); break;
		case Skill.ADDTIME: ShootPoint.Instance.AddTime(); break;
		case Skill.SKILLFULL: ShootPoint.Instance.SkillFull(); break;
		case Skill.BOMBCHANGE: ShootPoint.Instance.FireBombChange(); break;
		case Skill.BALLBACK: ShootPoint.Instance.BallBack(); break;
		}
	}

	public void CreateBonusAt(Vector3 pos, Skill s, bool flag = false) {
		GameObject go = new GameObject("SkillBonus");
		go.transform.position = pos;
		// The sprite is picked by the enum's name.
		go.AddComponent<UISprite>().spriteName = s.ToString();
		bonusDic.Add(go, s);
	}

	public int GetNumBonus() { return bonusDic.Count; }

	public void ClearAllBonus() {
		foreach (GameObject go in bonusDic.Keys) Destroy(go);
		bonusDic.Clear();
	}

	// 飞行的球撞到水晶
	public void CheckBonus(Vector3 pos) {
		foreach (KeyValuePair<GameObject, Skill> b in bonusDic) {
			// 3600 is a squared distance, so a crystal counts as hit within 60 units of pos.
			if (Vector3.SqrMagnitude(b.Key.transform.position - pos) < 3600f) {
				// Removing an entry ends the enumeration's validity, so the method returns
				// straight after; a call takes at most one crystal.
				bonusDic.Remove(b.Key);
				Destroy(b.Key);
				CastSkill(b.Value, pos, 1);
				return;
			}
		}
	}
}
