/*
 * Builds the ordered list of monsters a level spawns and hands them out one at a time as pooled
 * Monster objects. Start picks the filling path by level type: all waves of a stage
 * (ReadWaveData), one generated wave at a time for endless play, or fixed tutorial sequences. The
 * Next, List2Next, TutorialNext and UnLimitedNext methods read monsterInfoList through shared
 * cursors. An entry of kind 0 ends a wave, and reading one advances nWave. Special waves build a
 * separate list and keep the chosen wave in specialWave, which the fire-element queries read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterCreator : SingletonDestroyable<MonsterCreator>
{
	/// <summary>
	/// One queued monster: a kind and a buff id, where a buff id of 0 means no buff; the buff pass
	/// only assigns buffs to entries still at 0.
	/// </summary>
	public class TmpMonsterInfo
	{
		private int kind;
		private int buffid;

		public TmpMonsterInfo() { }

		public TmpMonsterInfo(int kind, int buffid)
		{
			this.kind = kind;
			this.buffid = buffid;
		}

		public int Kind
		{
			get { return kind; }
			set { kind = value; }
		}

		public int Buffid
		{
			get { return buffid; }
			set { buffid = value; }
		}
	}

	public Monster monsterPrefab;
	private Stage stage;
	/// <summary>
	/// Spawn queue; when LevelConfig.DoublePath is set, Next reads the first half and List2Next
	/// reads the second half.
	/// </summary>
	private List<TmpMonsterInfo> monsterInfoList = new List<TmpMonsterInfo>();
	
	/// <summary>
	/// nCursor indexes monsterInfoList for Next, TutorialNext, UnLimitedNext and BackCursor;
	/// nCursor2 is List2Next's offset into the second half.
	/// </summary>
	private int nCursor;
	private int nCursor2;
	/// <summary>
	/// Count of wave-end markers passed; GetCurWave treats it as 1-based.
	/// </summary>
	private int nWave;
	/// <summary>
	/// Cached result of GetTotalCount; 0 means not yet computed.
	/// </summary>
	private int nCount;
	
	/// <summary>
	/// Special wave ids not yet drawn; ids are drawn without replacement and the list is refilled
	/// when empty.
	/// </summary>
	private List<int> specialWaveIds = new List<int>();
	/// <summary>
	/// Special wave most recently chosen by GenerateSpecailElementList; later read by
	/// GetSpecialList and GetSpecialWaveFireElement.
	/// </summary>
	private SpecialWave specialWave;

	public Stage Stage { get { return stage; } }

	public static MonsterCreator Instance
	{
		get { return (MonsterCreator)mInstance; }
		set { mInstance = value; }
	}
	
	/// <summary>
	/// Resets the queue and all cursors, and refills the special wave pool; zeroing nCount makes
	/// GetTotalCount recount.
	/// </summary>
	public void Clear()
	{
		stage = null;
		monsterInfoList.Clear();
		
		InitSpecialWaveIds();
		
		nCursor = 0;
		nCursor2 = 0;
		nWave = 0;
		nCount = 0;
	}
	
	public void ReadWaveData(int chapter, int stageId)
	{
		ReadWaveData(chapter, stageId, false);
	}
	
	/// <summary>
	/// 读取波出怪信息
	/// </summary>
	/// <param name="randWaveRange"></param>
	public void ReadWaveData(int chapter, int stageId, bool randWaveRange)
	{
		Clear();
		
		stage = ResourcesMgr.Instance.GetStage(chapter, stageId);

        List<Wave> result = stage.GetWaveList();

        List<TmpMonsterInfo>[] infoListArr = new List<TmpMonsterInfo>[result.Count];
        int nWaveArrIndex = 0;

        foreach (Wave wave in result)
        {
            infoListArr[nWaveArrIndex++] = GenerateWaveElement(stage, wave.Id);
        }

        // Shuffles whole waves and keeps each wave's internal order; e.g. with 3 waves it picks
        // one of 3 indexes, then one of the 2 left, then the last.
        if (randWaveRange)
        {
            List<int> randList = new List<int>();
            for (int i = 0; i < infoListArr.Length; i++)
            {
                randList.Add(i);
            }
            int curLen = randList.Count;
            while (curLen > 0)
            {
                int nRand = UnityEngine.Random.Range(0, curLen);
                foreach (TmpMonsterInfo info in infoListArr[randList[nRand]])
                {
                    monsterInfoList.Add(info);
                }

                randList.RemoveAt(nRand);
                curLen = randList.Count;
            }
        }
        else
        {
            foreach (List<TmpMonsterInfo> infoList in infoListArr)
            {
                foreach (TmpMonsterInfo info in infoList)
                {
                    monsterInfoList.Add(info);
                }
            }

        }
	}

	/// <summary>
	/// Generates one wave's entries: a random kind sequence, then buffs, then a closing 0 marker.
	/// If no wave matches waveId, the stage's last wave is used, so endless wave numbers past the
	/// table repeat it.
	/// </summary>
	public List<TmpMonsterInfo> GenerateWaveElement(Stage stage, int waveId)
	{
		List<TmpMonsterInfo> _monsterInfoList = new List<TmpMonsterInfo>();
		Wave curWave = null;
		List<Wave> result = stage.GetWaveList();

		foreach (Wave wave in stage.GetWaveList())
		{
			if (waveId == wave.Id)
				curWave = wave;
		}

		if (curWave == null)
			curWave = result[result.Count - 1];

		curWave.Clear();

		SameProb sameProbRule = curWave.GetSameProb();

		float prob = sameProbRule.Prob;
		int incidence = 0;
		string sequence = string.Empty;

		for (int k = 0, count = curWave.ElementNum; k < count; k++)
		{
			// A wave with an empty ElementList draws from the stage-wide element list.
			int remainCount = curWave.ElementList.Count;
			List<string> items = curWave.ElementList;
			if (remainCount == 0)
			{
				items = stage.GetElementList();
				remainCount = items.Count;
			}

			// roll lies in [0,100) and is compared with prob as a percentage chance to repeat the
			// previous kind.
			float roll = UnityEngine.Random.Range(0f, 100f);
			if (sequence.Length == 0)
			{
				sequence = items[UnityEngine.Random.Range(0, remainCount)];
			}
			else
			{
				// Repeats the last kind, which is forced when only one item exists. incidence
				// counts picks since the last change, so prob drops on at most two repeats per
				// run; e.g. Prob 60, ProbReduce 20 gives 60, then 40, then 20, then it stays 20.
				if (roll < prob || remainCount == 1)
				{
					sequence = sequence + sequence[sequence.Length - 1];
					if (incidence < 3)
						prob -= sameProbRule.ProbReduce;
				}
				else
				{
					// Picks uniformly among items other than the last kind, then restores the base
					// probability and restarts the run count.
					string lastKind = sequence[sequence.Length - 1] + string.Empty;
					string[] remains = new string[remainCount - 1];
					int cursor = 0;
					foreach (string e in items)
					{
						if (!e.Equals(lastKind))
						{
							remains[cursor++] = e;
						}
					}

					prob = sameProbRule.Prob;
					incidence = 0;
                    string nextKind = remains[UnityEngine.Random.Range(0, remains.Length)];
                    sequence = sequence + nextKind;
				}
			}
			incidence++;
		}
		
		// Each character of sequence becomes one entry, parsed as a single-digit kind.
		for (int i = 0, len = sequence.Length; i < len; i++)
		{
			TmpMonsterInfo info = new TmpMonsterInfo();
			info.Kind = int.Parse(sequence[i] + string.Empty);
			_monsterInfoList.Add(info);
		}
		
		// Rules run in list order, and each rule considers only entries without a buff, so entries
		// buffed by an earlier rule are skipped.
		foreach (BuffAppearRule buffRule in curWave.BuffAppearRuleList)
		{
			Debug.Log("buffid: " + buffRule.BuffId + ", scope: " + buffRule.Scope + ", count: " + buffRule.Count);
			List<TmpMonsterInfo> normalInfoList = new List<TmpMonsterInfo>();
			foreach (TmpMonsterInfo monsterInfo in _monsterInfoList)
			{
				if (monsterInfo.Buffid == 0)
					normalInfoList.Add(monsterInfo);
			}
			
			// The unbuffed entries are split into blocks of Scope. E.g. 25 entries with Scope 10
			// give 2 blocks (0–9, 10–19), and entries 20–24 fall in no block.
			int loopCount = Mathf.Max(1, normalInfoList.Count / buffRule.Scope);
			int remainBuffCount = 0;
			// Gold is capped by what the current level still has left: the stage's gold minus the
			// gold the player has already collected. The rule is skipped when nothing remains.
			if (buffRule.BuffId == (int)SpecialState.GOLD)
			{
				// 获得当前关卡应该刷出的金矿剩余数量
				GoldStage goldStage = ResourcesMgr.Instance.GetGoldStage(LevelMgr.Instance.GetCurLevel());
				remainBuffCount = goldStage.Gold;
				PlayerStage playerStage = Player.Instance.GetPlayerStage(LevelMgr.Instance.GetCurLevel());
				if (playerStage != null)
				{
					remainBuffCount = Mathf.Max(goldStage.Gold - playerStage.Gold, 0);
				}
				if (remainBuffCount <= 0)
					continue;
			}

			Debug.Log("_loopCount: " + loopCount);
			for (int i = 0; i < loopCount && (buffRule.BuffId != (int)SpecialState.GOLD || remainBuffCount > 0); i++)
			{
				int appearCount = buffRule.Count;
				int start = i * buffRule.Scope;
				int end = Mathf.Min((i + 1) * buffRule.Scope, normalInfoList.Count);
				Debug.Log("start: " + start + ", end: " + end + ", appearCount: " + appearCount);
				for (int j = start; j < end; j++)
				{
					bool isModify = false;
					// Sequential selection: each slot is chosen with odds appearCount/(slots left)
					// and forced once slots left ≤ appearCount. E.g. in a 10-slot block with Count
					// 2, the first slot has odds 200/1000, and the last two slots are forced if
					// nothing has been picked yet.
					if (end - j <= appearCount)
					{
						normalInfoList[j].Buffid = buffRule.BuffId;
						isModify = true;
					}
					else
					{
						int odds = appearCount * 1000 / (end - j);
						if (UnityEngine.Random.Range(0, 1000) <= odds)
						{
							normalInfoList[j].Buffid = buffRule.BuffId;
							isModify = true;
						}
					}
					
					if (isModify)
					{
						appearCount--;
						// Each gold buff uses up one remaining gold; at zero the block ends, and
						// the outer loop condition stops later blocks.
						if (buffRule.BuffId == (int)SpecialState.GOLD)
						{
							remainBuffCount--;
							if (remainBuffCount <= 0)
							{
								break;
							}
							continue;
						}
						
						// Buff id 1 is placed in pairs: the next slot gets the same buff and kind
						// and is skipped. At the block's end, the previous unbuffed slot gets them
						// instead.
						if (buffRule.BuffId == 1)
						{
							if (j + 1 < end)
							{
								normalInfoList[j + 1].Buffid = buffRule.BuffId;
								normalInfoList[j + 1].Kind = normalInfoList[j].Kind;
								appearCount--;
								++j;
							}
							else if (j - 1 >= start && normalInfoList[j - 1].Buffid == 0)
							{
								normalInfoList[j - 1].Buffid = buffRule.BuffId;
								normalInfoList[j - 1].Kind = normalInfoList[j].Kind;
								appearCount--;
							}
						}
					}
				}
			}
		}
		
		// Wave-end marker that the Next methods detect.
		_monsterInfoList.Add(new TmpMonsterInfo(0, 0));
		
        return _monsterInfoList;

	}
	
	/// <summary>
	/// 生成波数怪物列表
	/// </summary>
	public void GenerateWaveElement2List(Stage stage, int waveId)
	{
		GenerateWaveElement2List(stage, waveId, true);
	}

	/// <summary>
	/// With isClear false the new wave is appended behind the entries already queued.
	/// </summary>
	public void GenerateWaveElement2List(Stage stage, int waveId, bool isClear)
	{
		if (isClear)
			monsterInfoList.Clear();
		monsterInfoList.AddRange(GenerateWaveElement(stage, waveId));
	}
	
	/// <summary>
	/// Draws a random remaining special wave id and removes it, refilling the pool when it is
	/// empty.
	/// </summary>
	public List<TmpMonsterInfo> GenerateSpecailElementList()
	{
		if (specialWaveIds.Count == 0)
		{
			InitSpecialWaveIds();
		}
		int index = UnityEngine.Random.Range(0, specialWaveIds.Count);
		int specialWaveId = specialWaveIds[index];
		specialWaveIds.RemoveAt(index);
		return GenerateSpecailElementList(specialWaveId);
	}
	
	/// <summary>
	/// Builds the special wave's entries from ElementSeq, with one kind digit per character.
	/// BuffList, when present, is read in parallel by index. If no wave matches, the previously
	/// chosen specialWave is used.
	/// </summary>
	public List<TmpMonsterInfo> GenerateSpecailElementList(int specialWaveId)
	{
		List<SpecialWave> specialWaveList = ResourcesMgr.Instance.SpecialWaveList;
		foreach (SpecialWave e in specialWaveList)
		{
			if (e.Id == specialWaveId)
			{
				specialWave = e;
				break;
			}
		}
		
		specialWave.Clear();
		
		bool hasBubble = false;
		List<TmpMonsterInfo> infoList = new List<TmpMonsterInfo>();
		for(int j = 0; j < specialWave.ElementSeq.Length; j++)
		{
			int element = int.Parse(specialWave.ElementSeq[j] + string.Empty);
			int buffid = 0;
			if (specialWave.BuffList != null && specialWave.BuffList.Length > 0)
			{
				buffid = int.Parse(specialWave.BuffList[j] + string.Empty);
				if (buffid == (int)SpecialState.EAT)
				{
					hasBubble = true;
				}
			}
			
			TmpMonsterInfo info = new TmpMonsterInfo(element, buffid);
			infoList.Add(info);
		}
		infoList.Add(new TmpMonsterInfo(0, 0));

		// The bubble hint shows once per player name, because PlayPopTutorial stores the
		// PlayerPrefs key that this check looks for.
		if (hasBubble && !PlayerPrefs.HasKey(Player.Instance.Name + "pop") && !SpecialTutorial.IsSpecialTutorial)
		{
			PlayPopTutorial();
		}
		return infoList;
	}

	private void PlayPopTutorial()
	{
		PlayerPrefs.SetString(Player.Instance.Name + "pop", string.Empty);
		InGameUI.Instance.ShowPicWithText(1, "小球不要打到泡泡上，会碎掉的哦");
	}
	
	/// <summary>
	/// Spawns the special wave and passes its fire elements to the UI. Step spacing is
	/// disStep·(Count−j), so with 3 monsters the steps are 3d, 2d and d, and the first is furthest
	/// along.
	/// </summary>
	public List<Monster> GetSpecialList(int _waveId = -1)
	{
		List<Monster> list = new List<Monster>();
		List<TmpMonsterInfo> infoList;
		if (_waveId == -1)
		{
			infoList = GenerateSpecailElementList();
		}
		else
		{
			infoList = GenerateSpecailElementList(_waveId);
		}
		
		List<int> fireElements = new List<int>();
		foreach (TmpMonsterInfo info in infoList)
		{
			Monster monster = NewMonster(info.Kind, info.Buffid);
			list.Add(monster);
		}
		
		string elementList = specialWave.FireElementList;
		for (int i = 0; i < elementList.Length; i++)
		{
			fireElements.Add(int.Parse(elementList[i] + string.Empty));
		}

		InGameUI.Instance.OnBallShower(fireElements);
		
		for(int j = 0; j < list.Count; j++)
		{
			list[j].SetStep(MonsterListMgr.disStep * (list.Count - j));
		}

		return list;
	}
	
	/// <summary>
	/// Falls back to element 1 before any special wave has been chosen.
	/// </summary>
	public int GetSpecialWaveFireElement()
	{
		if (specialWave != null)
			return specialWave.GetFireElement();
		return 1;
	}

	public Monster GetSpecialWaveFireMonster ()
	{
		return NewMonster(GetSpecialWaveFireElement(), 0);
	}
	
	private void InitSpecialWaveIds()
	{
		specialWaveIds.Clear();
		List<SpecialWave> specialWaveList = ResourcesMgr.Instance.SpecialWaveList;
		foreach (SpecialWave e in specialWaveList)
		{
			specialWaveIds.Add(e.Id);
		}
	}

	/// <summary>
	/// In DoublePath mode only the first half is read. A marker entry updates the wave count, and
	/// the marker itself is still returned as a kind-0 monster. In endless mode the cursor wraps to
	/// 1, so index 0 is not replayed.
	/// </summary>
	public Monster Next()
	{
		if (nCursor < (LevelConfig.DoublePath ? monsterInfoList.Count / 2 : monsterInfoList.Count))
		{
			TmpMonsterInfo monsterInfo = monsterInfoList[nCursor];
			if (monsterInfoList[nCursor].Kind == 0)
			{
				nWave++;
				InGameUI.Instance.UpdateWave(nWave);
			}
			nCursor++;
			if (LevelConfig.NeedEndless)
			{
                if (nCursor >= monsterInfoList.Count || (LevelConfig.DoublePath && (nCursor >= monsterInfoList.Count / 2 - 1)))
					nCursor = 1;
			}

            return NewMonster(monsterInfo.Kind, monsterInfo.Buffid);
		}
		return null;
	}
	
	/// <summary>
	/// Reads index nCursor2 + Count/2. E.g. with 10 entries it reads 5, 6, 7 and 8, then wraps to 5
	/// in endless mode because the wrap triggers at half−1.
	/// </summary>
	public Monster List2Next()
	{
		if (LevelConfig.DoublePath && (nCursor2 < monsterInfoList.Count / 2))
		{
			TmpMonsterInfo monsterInfo = monsterInfoList[nCursor2 + monsterInfoList.Count/2];
			nCursor2++;
			if (LevelConfig.NeedEndless && (nCursor2 >= monsterInfoList.Count / 2 - 1))
				nCursor2 = 0;

            return NewMonster(monsterInfo.Kind, monsterInfo.Buffid);
		}
		return null;
	}
	
	public int GetWaveIndex()
	{
		return nWave;
	}
	
	/// <summary>
	/// Replaces the queue with a fixed tutorial sequence; wave numbers above 3 reuse the last
	/// sequence.
	/// </summary>
	private void GenerateTutorialWave(int _wave)
	{
        int[][] sequences = new int[][]{
			new int[]{1,1,0},
			new int[]{2,2, 3,3, 1,1, 3,3,	2,2,	0},
			new int[]{1,2,3,4, 1,2,3,4,		2,3,	1,2,3,		2,4,	1,2,3,4,2,		1,2,3,4,2,	1,3,2,4,3,2,	1,2,3,4,3,	1,3,4,3,1,2,3,4,			3,1,2,3,4,		1,2,3,4,		2,3,1,2,3,		2,3,	0},
			new int[]{1,1,3,4,4,2,2,4,2,2,1,2,	1,1,1,1,2,2,4,4,2,2,3,3,	2,2,1,1,1,3,3,3,2,3,4,4,	1,1,4,4,1,1,3,4,	3,1,1,4,4,1,1,1,2,2,2,1,2,2,2,3,0},
			};
		if(_wave > 3)
			_wave = 3;
		monsterInfoList.Clear();
        for (int j = 0; j < sequences[_wave].Length; j++)
		{
            TmpMonsterInfo addMonInfo = new TmpMonsterInfo(sequences[_wave][j], 0);
			monsterInfoList.Add(addMonInfo);
			
		}
	}
	
	/// <summary>
	/// At a marker, waves 1–3 load the next sequence and set the cursor to −1, so after the
	/// increment it points at 0; the marker is still returned. After that, the cursor jumps to
	/// index 1 and that entry is returned instead.
	/// </summary>
	public Monster TutorialNext()
	{
		if (nCursor < monsterInfoList.Count)
		{
			TmpMonsterInfo monsterInfo = monsterInfoList[nCursor];
			if (monsterInfoList[nCursor].Kind == 0)
			{
				nWave++;
				if (nWave < 4)
				{
					GenerateTutorialWave(nWave);
					nCursor = -1;
				}
				else
				{
					// Temp Method to NOT Go to next wave.
					nCursor = 1;
					monsterInfo = monsterInfoList[nCursor];
				}
			}
			nCursor++;

            return NewMonster(monsterInfo.Kind, monsterInfo.Buffid);
		}
		return null;
	}
	
	/// <summary>
	/// 生成无尽模式动态怪物列表
	/// </summary>
	/// <returns></returns>
	public Monster UnLimitedNext()
	{
		if (nCursor < monsterInfoList.Count)
		{
			TmpMonsterInfo monsterInfo = monsterInfoList[nCursor];
			if (monsterInfoList[nCursor].Kind == 0)
			{
				if(!BossMgr.HasBoss)
				{
					nWave++;
					InGameUI.Instance.UpdateWave(nWave);
					GenerateWaveElement2List(stage, nWave);
					
					ScoreMgr.Instance.ChangeBaseSkillProb(GetCurWave().GetSkillProb());
					MonsterListMgr.Instance.MultStepSpeed(GetCurWave().Speed);
					nCursor = -1;
				}
				else
				{
					nCursor = 1;
					monsterInfo = monsterInfoList[nCursor];
				}
			}
			if(BossMgr.HasBoss && UnityEngine.Random.Range(0, 10) < 1)
			{
				monsterInfo.Buffid = (int)SpecialState.BOMB;
			}
			nCursor++;
			
            return NewMonster(monsterInfo.Kind, monsterInfo.Buffid);
		}
		return null;
	}
	
	/// <summary>
	/// Maps the 1-based nWave onto the wave table: 0 gives the first wave, and values at or past
	/// the count give the last wave. With no stage it returns a new Wave.
	/// </summary>
	public Wave GetCurWave()
	{
		if(stage == null || stage.GetWaveList() == null)
			return new Wave();
		if(nWave < stage.GetWaveList().Count && nWave > 0)
		{
			return stage.GetWaveList()[nWave - 1];
		}
		else if(nWave >= stage.GetWaveList().Count)
		{
			return stage.GetWaveList()[stage.GetWaveList().Count - 1];
		}
		return stage.GetWaveList()[0];

	}
	
	/// <summary>
	/// Returns the add time of the wave before the current one (index nWave−2); tutorial levels use
	/// a fixed 5.
	/// </summary>
	public float GetLastAddTime()
	{
		if (LevelMgr.Instance.IsTutorialLevel())
			return 5f;
		if(nWave < stage.GetWaveList().Count && nWave > 1)
		{
			return stage.GetWaveList()[nWave - 2].AddTime;
		}
		return stage.GetWaveList()[0].AddTime;
	}
	
	/// <summary>
	/// Steps the cursor back one; if it lands on a marker, nWave is decremented to undo Next's
	/// increment.
	/// </summary>
	public void BackCursor()
	{
		if (nCursor > 0)
			nCursor--;
		TmpMonsterInfo monsterInfo = monsterInfoList[nCursor];
		if (monsterInfoList[nCursor].Kind == 0)
		{
			nWave--;
		}
	}
	
	/// <summary>
	/// Counts each wave's elements plus one marker; e.g. waves of 10 and 12 give 24. The result is
	/// cached until Clear runs.
	/// </summary>
	public int GetTotalCount()
	{
		if (LevelMgr.Instance.IsTutorialLevel())
			return 1000;
		if(nCount == 0 && stage != null)
		{
			foreach(Wave wave in stage.GetWaveList())
			{
				nCount += wave.ElementNum;
				nCount += 1;
			}
		}
		return nCount;
	}
	
	/// <summary>
	/// Takes a monster from the pool and resets it; its step is 0 until a caller sets it.
	/// </summary>
	public Monster NewMonster(int kind, int buffid = 0)
	{
        Monster monster = PoolManager.Pools["MonsterPool"]
            .Spawn(monsterPrefab.transform).GetComponent<Monster>();
		monster.SetKind(kind);
		monster.SetSpecial((SpecialState)buffid);
		monster.SetStep(0f);
		return monster;
	}
	
	// Use this for initialization
	void Start ()
	{
		nCursor = 0;
		nWave = 0;
		nCount = 0;
        List<Monster> list = new List<Monster>();
        for (int i = 0; i < 60; i++)
        {
            Monster monster = PoolManager.Pools["MonsterPool"]
                .Spawn(monsterPrefab.transform).GetComponent<Monster>();
            list.Add(monster);
        }
        for (int j = 0; j < list.Count; j++)
        {
            list[j].SelfDespawn();
        }

		if (LevelMgr.Instance.IsEndlessLevel())
		{
			// 新的无限模式
			stage = ResourcesMgr.Instance.GetStage(-1, 1);
			GenerateWaveElement2List(stage, ++nWave);
			InGameUI.Instance.UpdateWave(nWave);
			ScoreMgr.Instance.ChangeBaseSkillProb(GetCurWave().GetSkillProb());
		}
		else if (LevelMgr.Instance.IsTutorialLevel())
		{
			GenerateTutorialWave(nWave);
		}
		else
			ReadWaveData(LevelMgr.Instance.CurChapter, LevelMgr.Instance.GetCurLevel());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
