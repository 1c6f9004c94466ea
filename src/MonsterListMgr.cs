/*
 * Moves a chain of monsters along one or two paths, inserts shot monsters into the chain, clears
 * runs of matching kinds, and settles spacing, pulling and pushing every frame. Path monsters are
 * held in one list ordered from the front (index 0, furthest along) to the tail; with a double
 * path, path 0 fills the indices before endOfList0 and path 1 the rest. Update adds new monsters,
 * advances only the tail and pushers, then pushes each monster ahead so neighbours stay disStep
 * apart. The attraction and backing lists then roll groups backward, and monsters that reach the
 * path end cost health. Three named speed controllers created in Start ("back", "attrack", "run")
 * scale these motions, so Start must run before Update or any GetSC call.
 */
using UnityEngine;
using System.Collections.Generic;
using tk2dRuntime.TileMap;

/// <summary>
/// 使怪物按路径移动的管理器.
/// Monster List Manage System
/// </summary>
public class MonsterListMgr : Singleton<MonsterListMgr> {
    /// <summary>
    /// 最大怪物总数
    /// </summary>
    private int maxMonsterCount = 35;
    /// <summary>
    /// 过期时间
    /// </summary>
    private float age = 50f;
    /// <summary>
    /// 走步速度
    /// </summary>
    public float stepSpeed = 160f;
    /// <summary>
    /// 碰撞距离阈值的平方
    /// </summary>
    private float disSqr = 2500f;
    /// <summary>
    /// 路径间隔距离
    /// </summary>
    public static float disStep = 50f;
    /// <summary>
    /// 怪物预设
    /// </summary>
    public Monster monsterPrefab;
    /// <summary>
    /// 怪物顺序调整器
    /// </summary>
    public BirdAjuster myAjuster;
    /// <summary>
    /// 怪物链表
    /// </summary>
    private List<Monster> myList = new List<Monster>();
    /// <summary>
    /// 要销毁的怪物链表
    /// </summary>
    private List<Monster> clearList = new List<Monster>();
    /// <summary>
    /// 要拉近的怪物链表
    /// </summary>
    private List<Monster> attractingList = new List<Monster>();
    /// <summary>
    /// 回退的怪物链表
    /// </summary>
    private List<Monster> backingList = new List<Monster>();
    /// <summary>
    /// 被推动的怪物链表
    /// </summary>
    private List<Monster> pushList = new List<Monster>();
    /// <summary>
    /// 退出路径后待重新加入的怪物链表，第一路径
    /// </summary>
    private List<Monster> removedList = new List<Monster>();
    /// <summary>
    /// 退出路径后待重新加入的怪物链表，第二路径
    /// </summary>
    private List<Monster> removedList2 = new List<Monster>();
    /// <summary>
    /// 怪物总数
    /// </summary>
    private int monsterCount;
    /// <summary>
    /// 一波中的怪物数
    /// </summary>
    private int curWaveCount;
    /// <summary>
    /// 当前波已加入的怪物数
    /// </summary>
    private int waveNum;
    /// <summary>
    /// 左侧已变色的计数
    /// </summary>
    private static int numLeft = 3;
    /// <summary>
    /// 右侧已变色的计数
    /// </summary>
    private static int numRight = 3;
    /// <summary>
    /// BadTower引用列表
    /// </summary>
    public List<BadTower> btList = new List<BadTower>();
    /// <summary>
    /// 剩余电击消除个数
    /// </summary>
    private static int electricNum;
    
    /// <summary>
    /// 变色的目标颜色
    /// </summary>
    private static int _changeKind;
    /// <summary>
    /// 变色的中心索引
    /// </summary>
    private static int _changeIndex;
    /// <summary>
    /// 左侧上一个怪的颜色
    /// </summary>
    private static int lastLeft;
    /// <summary>
    /// 右侧上一个怪的颜色
    /// </summary>
    private static int lastRight;
    private static Dictionary<string, int> dr;
    /// <summary>
    /// 可射击颜色的临时表
    /// </summary>
    private List<int> shootableKinds = new List<int>();
    /// <summary>
    /// 已损失的生命
    /// </summary>
    private int lostHealth;
    /// <summary>
    /// 已经重生了的次数
    /// </summary>
    public int ReLifeTime;
    /// <summary>
    /// 左侧怪
    /// </summary>
    private List<Monster> elcListL = new List<Monster>();
    /// <summary>
    /// 右侧怪物
    /// </summary>
    private List<Monster> elcListR = new List<Monster>();
    /// <summary>
    /// 冻结？
    /// </summary>
    private bool frozen;
    /// <summary>
    /// 每波开始时的停顿
    /// </summary>
    private bool[] waveRest = new bool[2];
    /// <summary>
    /// 速度控制器的管理器
    /// </summary>
    private SpeedControllerMgr SCMgr;
    /// <summary>
    /// 最后一个怪
    /// </summary>
    private Monster endMonster;
    /// <summary>
    /// 回退的怪
    /// </summary>
    private Monster backMonster;
    /// <summary>
    /// 连锁特效的中心索引
    /// </summary>
    private int _changeIndexE;
    /// <summary>
    /// 连锁特效左侧上一个颜色
    /// </summary>
    private int lastLeftE;
    /// <summary>
    /// 连锁特效右侧上一个颜色
    /// </summary>
    private int lastRightE;
    /// <summary>
    /// 连锁特效类型
    /// 0是电，1是冰
    /// </summary>
    private int effectKind;
    /// <summary>
    /// 最后记录的怪物行进步数
    /// </summary>
    private float lastStep;
    /// <summary>
    /// 吸引数
    /// </summary>
    private int numAttrackt;
    /// <summary>
    /// 是否加速
    /// </summary>
    public bool IsSpeedUp;
    /// <summary>
    /// 是否卷
    /// </summary>
    public bool IsRoll;
    /// <summary>
    /// 是否减速
    /// </summary>
    public bool IsSpeedDown;
    /// <summary>
    /// 暂停
    /// </summary>
    public bool Pause;

    /// <summary>
    /// The property reads and writes the Singleton base's static mInstance directly, so assigning
    /// it replaces the manager that every Instance call in this class reaches.
    /// </summary>
    public static MonsterListMgr Instance {
        get {
            return Singleton<MonsterListMgr>.mInstance;
        }
        set {
            Singleton<MonsterListMgr>.mInstance = value;
        }
    }

    /// <summary>
    /// 第一路径的最后一个怪的下一个索引.
    /// </summary>
    /// <value> The end ofl list0.</value>
    private int endOfList0 {
        get {
            // endMonster is the tail of path 0, so this yields the index where path 1's monsters
            // begin; with no path-0 tail it is 0, meaning the whole list counts as path 1 for
            // double-path checks.
            if (endMonster != null && myList.Contains(endMonster)) {
                return myList.IndexOf(endMonster) + 1;
            }
            return 0;
        }
        set {
        }
    }

    /// <summary>
    /// 返回追击表长度.
    /// </summary>
    /// <returns>追击表长度</returns>
    public int AttractCount() {
        return attractingList.Count;
    }

/// <summary>
/// 获取怪物索引.
/// </summary>
/// <returns>怪物索引</returns>
/// <param name="m">怪物</param>
    public int GetId(Monster m) {
        // Gives -1 for a monster not in the chain; otherwise the index counts from the front,
        // where 0 is the monster furthest along.
        if (myList.Contains(m)) {
            return myList.IndexOf(m);
        }
        return -1;
    }

/// <summary>
/// 获取可射击怪物链表.
/// </summary>
/// <returns>获取可射击怪物链表.</returns>
public List<int> GetShootableMonster() {
        // The list is shared and rebuilt on each call, so callers get the same instance back,
        // refilled with the distinct normal kinds present in the chain.
        shootableKinds.Clear();
        foreach (Monster item in myList) {
            if (!shootableKinds.Contains(item.GetKind()) && UtilAlgorithm.IsNormalBird(item.GetKind())) {
                shootableKinds.Add(item.GetKind());
            }
        }
        // With no normal kinds left, kind 1 is returned so callers that pick a random entry never
        // face an empty list.
        if (shootableKinds.Count < 1) {
            shootableKinds.Add(1);
        }
        return shootableKinds;
    }

/// <summary>
/// 获取怪物链表.
/// </summary>
/// <returns>怪物链表.</returns>
public List<Monster> GetMyList() {
        return myList;
    }

/// <summary>
/// 替换怪物链表.
/// </summary>
/// <param name="_list">目标怪物列表.</param>
    public void ChangeMyList(List<Monster> _list) {
        // Drops the current chain without despawning and keeps the pending re-entry lists, then
        // adopts the given monsters in their given order.
        ClearAllMonsters(false, true);
        foreach (Monster item in _list) {
            myList.Add(item);
            // Each monster's own step is passed back to SetStep so its current step is applied
            // again under the new list.
            item.SetStep(item.GetStep());
        }
        // The last element becomes the path-0 tail, so endOfList0 afterwards equals the new count.
        endMonster = myList.Count > 0 ? myList[myList.Count - 1] : null;
    }

/// <summary>
/// 在后退时发生的碰撞检查
/// 这个时候没有往后退时的推挤
/// </summary>
/// <returns>是否碰撞了.</returns>
/// <param name="m">M.</param>
public bool IfBackCollision(Monster m) {
        bool result = false;
        // Only a monster with one behind it (higher index) can collide backward; a hit counts when
        // the gap to that follower is under 55 steps or m has fallen behind it.
        if (myList.IndexOf(m) < myList.Count - 1) {
            if (GetDeltaStep(myList[myList.IndexOf(m) + 1], m) < disStep + 5f || m.GetStep() < myList[myList.IndexOf(m) + 1].GetStep()) {
                // One attraction group has met its target, so the active-attraction count drops
                // before matches and pulls are rechecked.
                numAttrackt--;
                result = true;
                if (m.myState == MonsterState.BACKING) {
                    // A monster still marked BACKING carries its roll-back onward to the
                    // contiguous group and everything behind it.
                    CheckBack(myList.IndexOf(m));
                }
                if (myList[myList.IndexOf(m) + 1].GetKind() != 0) {
                    // The check is made at m's index unless the follower is a kind-0 monster,
                    // since kind 0 never joins a colour run.
                    CheckChains(myList.IndexOf(m));
                }
                CheckAttractAll();
            }
        }
        return result;
    }

/// <summary>
/// 是否ab紧挨在一起.
/// </summary>
/// <returns>是否紧挨.</returns>
/// <param name="m1">第一个怪.</param>
/// <param name="m2">第二个怪.</param>
private bool IsNearEach(Monster m1, Monster m2) {
        // Monsters count as touching when their steps differ by less than 60 (disStep plus 10).
        return Mathf.Abs(m1.GetStep() - m2.GetStep()) < disStep + 10f;
    }

/// <summary>
/// 根据名字获取速度控制器
/// </summary>
/// <returns>速度控制器.</returns>
/// <param name="name">名字.</param>
    private SpeedController GetSC(string name) {
        return SCMgr.GetSC(name);
    }

/// <summary>
/// 延续后退特效.
/// </summary>
/// <param name="index">索引.</param>
private void CheckBack(int index) {
        // Needs a monster behind index, so the valid range is 0 to Count-2; the last monster and
        // empty lists do nothing.
        if (index < 0 || index > myList.Count - 2) {
            return;
        }
        int i = index;
        ClearBackList();
        // The backward speed starts at 40% of the current attraction speed and settles to 0 over
        // 0.3, while attraction itself stops, so the hit turns into a short recoil.
        GetSC("back").SetSpeed(GetSC("attrack").GetSpeed() * 0.4f);
        GetSC("back").SetAcc(0f, 0.3f);
        GetSC("attrack").SetSpeed(0f);
        backingList.Add(myList[i]);
        // Walks toward the front through neighbours within 60 steps to find the front of the
        // touching group.
        while (i > 0 && IsNearEach(myList[i], myList[i - 1])) {
            backingList.Add(myList[i - 1]);
            i--;
        }
        // The list is rebuilt from that front monster down to the tail, so backingList runs
        // front-to-tail and Update moves element 0 first while followers are shoved behind it.
        backMonster = backingList[backingList.Count - 1];
        backingList.Clear();
        i = myList.IndexOf(backMonster);
        backingList.Add(myList[i]);
        while (i < myList.Count - 1) {
            backingList.Add(myList[i + 1]);
            i++;
        }
        backMonster = null;
    }
    private void ClearBackList() {
        backingList.Clear();
        // Clearing the backing also drops the run speed to 0 and ramps it back toward 1 over 1, so
        // forward motion restarts smoothly after a recoil.
        GetSC("run").SetSpeed(0f);
        GetSC("run").SetAcc(1f, 1f);
    }
    private bool NearBump(Monster m) {
        bool result = false;
        foreach (Monster item in myList) {
            // 3600 is a 60-unit radius; only the first EAT monster in range reacts, and m bounces
            // off it.
            if (item.Special == SpecialState.EAT && GetDistSqr(item.transform.position, m.transform.position) < 3600f) {
                result = true;
                item.PunchBuff();
                m.OnBump(item.transform.position);
                break;
            }
        }
        return result;
    }
    private bool NearEator(Monster m) {
        bool result = false;
        foreach (Monster item in myList) {
            if (item.Special == SpecialState.EAT && GetDistSqr(item.transform.position, m.transform.position) < disSqr * 1.414f) {
                result = true;
                break;
            }
        }
        return result;
    }
  
/// <summary>
/// 清除待清除列表中的怪物并结算分数.
/// </summary>
/// <param name="_scoreMult">Score mult.</param>
/// <param name="isElc">是否为电击消除.</param>
private void ClearAndCheck(float _scoreMult = 1f, bool isElc = false) {
        // clearList must be filled by the caller; an empty list means no score and no removal.
        if (clearList.Count < 1) {
            return;
        }
        // The score call receives the list before any bomb expansion below adds more monsters to
        // it.
        ScoreMgr.Instance.OnRemoved(clearList.Count, clearList[0].transform.position, clearList, isElc, _scoreMult);
        // The loop reads Count on every pass, so monsters appended by a bomb are themselves
        // processed, and bombs among them chain further.
        for (int i = 0; i < clearList.Count; i++) {
            Monster monster = clearList[i];
            if (monster.Special == SpecialState.EAT) {
                ScoreMgr.Instance.AddScore(1000);
            }
            else if (monster.Special == SpecialState.BOMB) {
                ExplosionMgr.Instance.MakeBombExp(monster.transform.position);
                BossMgr.Instance.CheckBombed(monster.transform.position);
                foreach (Monster item in myList) {
                    // 10000 is a 100-unit blast radius; kind-0 monsters and ones already listed
                    // are left out.
                    if (GetDistSqr(monster.transform.position, item.transform.position) < 10000f && item.GetKind() != 0 && !clearList.Contains(item)) {
                        clearList.Add(item);
                    }
                }
            }
            OnRemoved(monster);
        }
        if (myList.Count > 0) {
            // After a clear, kind-0 monsters that end up at the very front are removed one by one,
            // each removal shifting the next one to index 0.
            while (myList.Count > 0 && myList[0].GetKind() == 0) {
                OnRemoved(myList[0]);
            }
        }
    }
    private float CalcNearStep(int index, bool isForward = true) {
        // Gives the step one spacing ahead of (or behind) the monster at index, e.g. step 300
        // gives 350 forward or 250 back; an index outside the list gives 0.01.
        float result = 0.01f;
        if (index >= 0 && index < myList.Count) {
            if (isForward) {
                result = myList[index].GetStep() + disStep;
            }
            else {
                result = myList[index].GetStep() - disStep;
            }
        }
        return result;
    }

/// <summary>
/// 清除指定颜色链表
/// </summary>
public void ClearColor(int kind) {
        // Every monster of the given kind anywhere in the chain is gathered, regardless of
        // adjacency.
        clearList.Clear();
        ExplosionMgr.Instance.MakeColorEraseExp(Vector3.back * 5f, kind);
        foreach (Monster item in myList) {
            if (item.GetKind() == kind) {
                clearList.Add(item);
            }
        }
        SoundMgr.Instance.PlaySound("bomb");
        // Scores with a multiplier of 6, then restarts the attraction controller so the gaps left
        // behind close.
        ClearAndCheck(6f, false);
        GetSC("attrack").Init(3f, 3f);
        CheckAttractAll();
    }


/// <summary>
/// 根据怪物颜色清除怪物
/// </summary>
/// <param name="monster">怪物.</param>
    private void ClearColor(Monster monster) {
        ClearColor(monster.GetKind());
    }

/// <summary>
/// 清除前面的怪物链表.
/// </summary>
/// <param name="_etcNum">移除的怪的个数.</param>
    public void ClearFront(int _etcNum = 10) {
        // electricNum is static and shared with ClearBack, so starting one while the other runs
        // changes how many removals remain for both.
        electricNum = _etcNum;
        SoundMgr.Instance.PlaySound("flash");
        FrontElectricErase();
    }

/// <summary>
/// 清除后面的怪物链表
/// </summary>
/// <param name="_etcNum">移除的怪的个数.</param>
    public void ClearBack(int _etcNum = 10) {
        electricNum = _etcNum;
        SoundMgr.Instance.PlaySound("flash");
        BackElectricErase();
    }

/// <summary>
/// 电击消除单个怪物
/// </summary>
/// <param name="m">怪物.</param>
/// <param name="addScore">是否增加分数.</param>
private void MakeElcClear(Monster m, bool addScore = true) {
        // A bomb still explodes when zapped, but unlike ClearAndCheck its blast removes no other
        // monsters here.
        if (m.Special == SpecialState.BOMB) {
            ExplosionMgr.Instance.MakeBombExp(m.transform.position);
            BossMgr.Instance.CheckBombed(m.transform.position);
        }
        ExplosionMgr.Instance.MakeElectric(m.transform.position);
        // clearList is replaced by just this monster, so a pending list built by another clear is
        // discarded.
        clearList.Clear();
        clearList.Add(m);
        if (addScore) {
            ScoreMgr.Instance.OnRemoved(1, m.transform.position, clearList, true);
        }
        OnRemoved(m);
    }

/// <summary>
/// 移除前面怪物.
/// </summary>
    private void FrontElectricErase() {
        // Each call removes the current front monster; an empty chain stops the sequence at once.
        electricNum--;
        if (myList.Count > 0) {
            MakeElcClear(myList[0]);
        }
        else {
            electricNum = 0;
            return;
        }
        if (electricNum > 0) {
            // Re-schedules itself every 0.05 s until the count runs out, e.g. 10 removes ten front
            // monsters over about 0.45 s.
            Invoke("FrontElectricErase", 0.05f);
        }
    }

/// <summary>
/// 移除后面怪物.
/// </summary>
    private void BackElectricErase() {
        electricNum--;
        if (myList.Count > 0) {
            // Tail removals pass addScore false, so they award nothing.
            MakeElcClear(myList[myList.Count - 1], false);
        }
        else {
            electricNum = 0;
            return;
        }
        if (electricNum > 0) {
            Invoke("BackElectricErase", 0.05f);
        }
    }

/// <summary>
/// 清除炸弹范围内的怪物.
/// </summary>
/// <param name="bombPos">Bomb position.</param>
public void ClearBomb(Vector3 bombPos) {
        clearList.Clear();
        ExplosionMgr.Instance.MakeBombExp(bombPos);
        foreach (Monster item in myList) {
            // 40000 is a 200-unit blast radius; kind-0 monsters are spared.
            if (GetDistSqr(bombPos, item.transform.position) < 40000f && item.GetKind() != 0) {
                clearList.Add(item);
            }
        }
        // This walks the static BadTower.btList, not this instance's btList, and the break means
        // at most one tower is damaged per bomb.
        foreach (BadTower bt in BadTower.btList) {
            if (GetDistSqr(bombPos, bt.transform.position) < 40000f) {
                bt.AddHealth(-1f);
                bt.myAnim.Play("badHit");
                bt.myAnim.AnimationCompleted = bt.HandleAnimationEvent;
                break;
            }
        }
        ClearAndCheck();
        GetSC("attrack").Init(3f, 3f);
        CheckAttractAll();
    }

/// <summary>
/// 火焰清除范围内的怪物
/// </summary>
/// <param name="bombPos">火焰位置.</param>
public void ClearFire(Vector3 bombPos) {
        clearList.Clear();
        // The test compares against rangeSqr times 2 squared, so the normal radius is 180 units
        // (8100×4 = 32400) and the tutorial one is 2000.
        float rangeSqr = 8100f;
        foreach (Monster item in myList) {
            float rangeScale = 2f;
            if (LevelMgr.Instance.IsTutorialLevel()) {
                rangeSqr = 1000000f;
            }
            // Kind-0 monsters are never burned, and the clear is scored as an electric clear.
            if (GetDistSqr(bombPos, item.transform.position) < rangeSqr * rangeScale * rangeScale && item.GetKind() != 0) {
                clearList.Add(item);
            }
        }
        ClearAndCheck(1f, true);
        GetSC("attrack").Init(3f, 3f);
        CheckAttractAll();
    }

/// <summary>
/// SingleColorChangeR
/// </summary>
private void SingleColorChangeR() {
        // Recolours toward the front, one index lower per call every 0.1 s, starting one step from
        // the centre.
        numRight++;
        if (myList.Count < 1) {
            return;
        }
        // The first two neighbours are always reached while in range; from the third on, the chain
        // continues only while the next monster has the same kind as the previous one had before
        // recolouring. Example: centre 5 changes 4 and 3, then 2 only if it matched 3's old kind.
        if (_changeIndex - numRight >= 0 && (numRight < 3 || lastRight == myList[_changeIndex - numRight].GetKind())) {
            // The next call is scheduled before the recolour, so the loop stops only when this
            // test fails.
            Invoke("SingleColorChangeR", 0.1f);
            lastRight = myList[_changeIndex - numRight].GetKind();
            // Kinds 0 and 16 keep their kind but still count as a step, and their old kind becomes
            // the one to match.
            if (lastRight != 0 && lastRight != 16) {
                myList[_changeIndex - numRight].SetKind(_changeKind);
                ExplosionMgr.Instance.MakeColorChangeExp(myList[_changeIndex - numRight].transform.position, _changeKind);
            }
        }
    }

/// <summary>
/// SingleColorChangeL
/// </summary>
    private void SingleColorChangeL() {
        // Mirror of the right-side chain, walking toward the tail by increasing index.
        numLeft++;
        if (_changeIndex + numLeft < myList.Count && (numLeft < 3 || lastLeft == myList[_changeIndex + numLeft].GetKind())) {
            Invoke("SingleColorChangeL", 0.1f);
            lastLeft = myList[_changeIndex + numLeft].GetKind();
            if (lastLeft != 0 && lastLeft != 16) {
                myList[_changeIndex + numLeft].SetKind(_changeKind);
                ExplosionMgr.Instance.MakeColorChangeExp(myList[_changeIndex + numLeft].transform.position, _changeKind);
            }
        }
    }

/// <summary>
/// 颜色动态改变.
/// </summary>
/// <param name="_index">改变所在的索引.</param>
/// <param name="kind">颜色类型.</param>
/// <param name="pos">Position.</param>
private void ColorChange(int _index, int kind, Vector3 pos) {
        if (myList.Count < 1) {
            return;
        }
        _changeIndex = Mathf.Clamp(_index, 0, myList.Count);
        _changeKind = kind;
        // A kind-16 monster at the centre keeps its kind, but the chains on both sides still
        // start.
        if (myList[_changeIndex].GetKind() != 16) {
            myList[_changeIndex].SetKind(_changeKind);
            ExplosionMgr.Instance.MakeColorChangeExp(myList[_changeIndex].transform.position, _changeKind);
        }
        // Both counters are static and reset here, so a new change restarts any chain already
        // running.
        numLeft = 0;
        numRight = 0;
        if (myList.Count > 1) {
            SingleColorChangeL();
            SingleColorChangeR();
        }
    }

/// <summary>
/// 对附近怪物施加冰盾
/// </summary>
/// <param name="m">M.</param>
/// <param name="_numIce">冰冻个数.</param>
public void OnIce(Monster m, int _numIce) {
        // Applies the shield variant of the linked effect, spreading from m across _numIce
        // positions each way.
        LinkEffect(myList.IndexOf(m), 1, _numIce);
    }

/// <summary>
/// 依次对两侧怪物施加连锁特效
/// </summary>
/// <param name="_index">索引.</param>
/// <param name="_effectKind">特效类型.</param>
/// <param name="_numEffect">特效个数.</param>
private void LinkEffect(int _index, int _effectKind = 0, int _numEffect = 5) {
        if (myList.Count < 1) {
            return;
        }
        elcListL.Clear();
        elcListR.Clear();
        effectKind = _effectKind;
        // The centre is forced into 0..Count-1 so an index of -1 from IndexOf still lands on the
        // front monster.
        _changeIndexE = Mathf.Clamp(_index, 0, myList.Count - 1);
        elcListL.Add(myList[_changeIndexE]);
        if (myList.Count > 1) {
            int i;
            // Collects monsters toward the tail: positions 1 to _numEffect-1 always, and then
            // further while kinds repeat. With the default 5, four positions are scanned.
            for (i = 1; _changeIndexE + i < myList.Count && (i < _numEffect || lastLeftE == myList[_changeIndexE + i].GetKind()); i++) {
                // Kind-0 monsters are skipped but still use up a position.
                if (myList[_changeIndexE + i].GetKind() == 0) {
                    continue;
                }
                lastLeftE = myList[_changeIndexE + i].GetKind();
                elcListL.Add(myList[_changeIndexE + i]);
            }
            int j;
            // Same walk toward the front, collected into the right-hand list; the centre monster
            // sits only in the left list.
            for (j = 1; _changeIndexE - j >= 0 && (j < _numEffect || lastRightE == myList[_changeIndexE - j].GetKind()); j++) {
                if (myList[_changeIndexE - j].GetKind() == 0) {
                    continue;
                }
                lastRightE = myList[_changeIndexE - j].GetKind();
                elcListR.Add(myList[_changeIndexE - j]);
            }
        }
        // Both sides start together and then each advances by its own timer.
        ClearElcListL();
        ClearElcListR();
    }
    private void ClearElcListL() {
        if (elcListL.Count > 0) {
            // Effect 1 shields each monster, one every 0.1 s; any other effect zaps one every 0.02
            // s, scoring each.
            if (effectKind == 1) {
                elcListL[0].SetSpecial(SpecialState.SHEILD);
                ExplosionMgr.Instance.MakeColorChangeExp(elcListL[0].transform.position, 1);
            }
            else {
                MakeElcClear(elcListL[0]);
            }
            // The processed head is dropped before rescheduling, so the chain ends once the list
            // is empty.
            elcListL.RemoveAt(0);
            if (effectKind == 1) {
                Invoke("ClearElcListL", 0.1f);
            }
            else {
                Invoke("ClearElcListL", 0.02f);
            }
        }
    }
    private void ClearElcListR() {
        if (elcListR.Count > 0) {
            if (effectKind == 1) {
                elcListR[0].SetSpecial(SpecialState.SHEILD);
                ExplosionMgr.Instance.MakeColorChangeExp(elcListR[0].transform.position, 1);
            }
            else {
                MakeElcClear(elcListR[0]);
            }
            elcListR.RemoveAt(0);
            if (effectKind == 1) {
                Invoke("ClearElcListR", 0.1f);
            }
            else {
                Invoke("ClearElcListR", 0.02f);
            }
        }
    }

/// <summary>
/// 检查碰撞.
/// </summary>
/// <param name="pos">Position.</param>
public void CheckFireCollision(Vector3 pos) {
        for (int i = 0; i < myList.Count; i++) {
            // 2500 is a 50-unit contact radius; one hit triggers a single fire clear around pos.
            if (GetDistSqr(pos, myList[i].transform.position) < disSqr) {
                ClearFire(pos);
                break;
            }
        }
    }

/// <summary>
/// 碰撞检测，主要函数.
/// </summary>
/// <returns>The collision.</returns>
/// <param name="m">怪物.</param>
    public bool IfCollision(Monster m) {
        bool result = false;
        foreach(Monster item in myList) {
            // The first chain monster within 50 units of the flying monster m is the one hit; the
            // loop always breaks after it.
            if (GetDistSqr(item.transform.position, m.transform.position) < disSqr) {
                result = true;
                // m takes the hit monster's path so its insert position and later motion use that
                // path.
                m.PathId = item.PathId;
                
                // Kinds 10, 11, 13 and 14 are consumed on hitting a non-zero kind and return true;
                // hitting a kind-0 monster returns false and leaves m alive.
                if (m.GetKind() == 10) {
                    if (item.GetKind() != 0) {
                        ClearColor(item);
                        m.SelfDespawn();
                    } else {
                        result = false;
                    }
                    break;
                }
                if (m.GetKind() == 11) {
                    if (item.GetKind() != 0) {
                        ClearBomb(m.transform.position);
                        m.SelfDespawn();
                    } else
                    {
                        result = false;
                    }
                    break;
                }
                // Kind 12 burns around itself but always returns false and is not despawned here.
                if (m.GetKind() == 12) {
                    if (item.GetKind() != 0) {
                        ClearFire(m.transform.position);
                    }
                    result = false;
                    break;
                }
                if (m.GetKind() == 14) {
                    if (item.GetKind() != 0) {
                        LinkEffect(myList.IndexOf(item), 0);
                        m.SelfDespawn();
                    } else
                    {
                        result = false;
                    }
                    break;
                }
                if (m.GetKind() == 13) {
                    if (item.GetKind() != 0) {
                        ColorChange(myList.IndexOf(item), m.ChangeKind, item.transform.position);
                        m.SelfDespawn();
                    } else
                    {
                        result = false;
                    }
                    break;
                }
                // A normal monster is placed either in the hit monster's slot or just behind it,
                // depending on which side of it m arrived.
                int insertIndex = GetInsertIndex(myList.IndexOf(item), item.GetStep(), m.transform.position, item.PathId);
                // Landing near an EAT monster bounces m away, so nothing is inserted.
                if (NearBump(m)) {
                    ExplosionMgr.Instance.MakeBirdExp(m.transform.position, m.GetKind());
                    result = false;
                    break;
                }
                float insertStep = 0f;
                // insertIndex differs only when m goes behind the hit monster; it may not go
                // behind a kind-0 monster.
                if (insertIndex != myList.IndexOf(item)) {
                    if (item.GetKind() == 0) {
                        result = false;
                        break;
                    }
                    // Behind: m takes the hit monster's step, and the push pass in Update then
                    // moves the hit monster one spacing ahead.
                    insertStep = item.GetStep();
                    // attractingList runs from rear to front, so a monster behind the hit one is
                    // inserted before it there.
                    if (attractingList.Contains(item)) {
                        attractingList.Insert(attractingList.IndexOf(item), m);
                    }
                    // backingList runs front to tail, so the same monster goes after it there.
                    if (backingList.Contains(item)) {
                        backingList.Insert(backingList.IndexOf(item) + 1, m);
                    }
                } else {
                    // In front: m gets the step one spacing ahead of the hit monster, e.g. 400
                    // becomes 450, and the list orders are mirrored.
                    insertStep = CalcNearStep(insertIndex);
                    if (attractingList.Contains(item)) {
                        attractingList.Insert(attractingList.IndexOf(item) + 1, m);
                    }
                    if (backingList.Contains(item)) {
                        backingList.Insert(backingList.IndexOf(item), m);
                    }
                }
                myList.Insert(insertIndex, m);
                m.SetStepDelay(insertStep);
                break;
            }
        }
        return result;
    }

    private void TideList(){
    }
/// <summary>
/// 寻找颜色相同的怪.
/// </summary>
/// <param name="m">M.</param>
    public void CheckChains(Monster m) {
        CheckChains(myList.IndexOf(m), true);
    }

/// <summary>
/// 寻找颜色相同的怪.
/// </summary>
/// <param name="insertIndex">怪物索引</param>
/// <param name="_checkAttract">是否检查紧凑度</param>
    public void CheckChains(int insertIndex, bool _checkAttract = false) {
        // Builds the run of matching kinds around insertIndex; an index outside the list returns
        // without touching attraction.
        clearList.Clear();
        if (insertIndex >= 0 && insertIndex < myList.Count) {
            clearList.Add(myList[insertIndex]);
        } else {
            return;
        }
        int preKind = myList[insertIndex].GetKind();
        float prevStep = myList[insertIndex].GetStep();
        // A kind-15 centre matches any neighbour, after which the walk continues on that
        // neighbour's kind.
        bool hasRainBow = (preKind == 15);
        int j = insertIndex - 1;
        int frontIndex = 0;
        // Walks toward the front while kinds match and consecutive steps are under 90 apart.
        // Example: steps 400, 350, 300 for indices 3, 4, 5 all of one kind form a run of 3.
        while (j >= 0 && (myList[j].GetKind() == preKind || preKind == 15) && Mathf.Abs(prevStep - myList[j].GetStep()) < disStep + 40f) {
            preKind = myList[j].GetKind();
            prevStep = myList[j].GetStep();
            clearList.Add(myList[j]);
            j--;
        }
        // frontIndex is the first index ahead of the run that did not match, or -1 when the run
        // reaches the front.
        frontIndex = j;
        j = insertIndex + 1;
        preKind = myList[insertIndex].GetKind();
        prevStep = myList[insertIndex].GetStep();
        while (j < myList.Count && (myList[j].GetKind() == preKind || preKind == 15) && Mathf.Abs(prevStep - myList[j].GetStep()) < disStep + 40f) {
            preKind = myList[j].GetKind();
            prevStep = myList[j].GetStep();
            clearList.Add(myList[j]);
            j++;
        }
        // Three or more, or any run started by kind 15, is cleared; the count is taken before
        // shielded monsters are removed.
        if (clearList.Count > 2 || hasRainBow) {
            for (int i = 0; i < clearList.Count; i++) {
                // A shielded monster loses its shield for 500 points and is left in the chain
                // instead of cleared.
                if (clearList[i].Special == SpecialState.SHEILD) {
                    ScoreMgr.Instance.AddScore(500);
                    ExplosionMgr.Instance.PlayIceBreakPar(clearList[i].transform.position + Vector3.back * 2f);
                    if (LevelMgr.Instance.IsNormalLevel()) {
                        try {
                            Messenger<SpecialState>.Broadcast("buffClear", SpecialState.SHEILD);
                        } catch {
                        }
                    }
                    clearList[i].BreakShield();
                    // Removing shifts later entries down, so i steps back to examine the one now
                    // at i.
                    clearList.RemoveAt(i);
                    i--;
                }
            }
            ClearAndCheck();
            // Checks whether the monster ahead of the cleared run should now roll back toward the
            // ones behind.
            CheckAttract(frontIndex);
        } else if (_checkAttract) {
            // With no clear, attraction is tried at the inserted monster, then at the one ahead of
            // it.
            CheckAttract(insertIndex);
            if (attractingList.Count < 1) {
                CheckAttract(insertIndex - 1);
            }
        }
    }
    private float GetDistSqr(Vector3 v1, Vector3 v2) {
        // Depth is dropped so all distances in this class are measured in the XY plane.
        v1.z = 0f;
        v2.z = 0f;
        return Vector3.SqrMagnitude(v1 - v2);
    }
    private void ChangePath() {
        // Records the task and broadcasts PathChange with false, the same message OnBallIn sends
        // outside RUN.
        ScoreMgr.Instance.RecordTask(TaskEnum.special_stage_num);
        Messenger<bool>.Broadcast("PathChange", false);
    }
    private void OnRemoved(Monster m, bool isDespawn = true, bool showExp = true) {
        // Normal kinds explode when showExp is set; kind-0 monsters instead score and send wave
        // messages, but only when despawned.
        if (m.GetKind() != 0) {
            if (showExp) {
                ExplosionMgr.Instance.MakeBirdExp(m.transform.position, m.GetKind());
            }
        } else if (isDespawn) {
            ScoreMgr.Instance.AddScore(1000);
            ExplosionMgr.Instance.PlayNice();
            if (GameStateController.Instance.GetGameState() == GameState.RUN) {
                ExplosionMgr.Instance.MakeTimeAddPar(m.transform.position, MonsterCreator.Instance.GetLastAddTime());
            }
            // In endless levels a kind-0 removal changes the path at once in RUN, or after 0.6 s
            // in RINGRUN unless the special tutorial takes the step.
            if (LevelMgr.Instance.IsEndlessLevel()) {
                if ((MonsterCreator.Instance.GetWaveIndex() - 1) % 1 == 0 && GameStateController.Instance.GetGameState() == GameState.RUN) {
                    Messenger<bool>.Broadcast("PathChange", true);
                }
                else if (GameStateController.Instance.GetGameState() == GameState.RINGRUN) {
                    if (SpecialTutorial.IsSpecialTutorial) {
                        Messenger.Broadcast("SpecialStepExc");
                    } else {
                        Invoke("ChangePath", 0.6f);
                    }
                }
            }
            if (LevelMgr.Instance.IsTutorialLevel()) {
                Messenger.Broadcast("StepAdd");
            }
        }
        // Victory, special, buff and normal-clear notifications run for every removal, including
        // exits with isDespawn false; broadcast failures are ignored.
        VictoryController.Instance.OnBirdCleared(m.GetKind());
        if (m.GetKind() == 16 && LevelMgr.Instance.IsNormalLevel()) {
            Messenger.Broadcast("SpecialClear");
        }
        if (LevelMgr.Instance.IsNormalLevel()) {
            if (m.Special != SpecialState.NULL) {
                
                try {
                    Messenger<SpecialState>.Broadcast("buffClear", m.Special);
                } catch {
                }
                if (m.Special == SpecialState.GOLD) {
                    ExplosionMgr.Instance.MakeCoins(m.transform.position);
                }
            }
            if (UtilAlgorithm.IsNormalBird(m.GetKind())) {
                try {
                    Messenger<BIRDKIND>.Broadcast("normalClear", (BIRDKIND)m.GetKind());
                }
                catch {
                }
            }
        }
        if (myList.Contains(m)) {
            // With two or fewer monsters left, the front step is saved for ShowEndScore; once all
            // created monsters have entered, endless and tutorial levels restart the count while
            // others broadcast BallOver.
            if (myList.Count <= 2) {
                lastStep = myList[0].GetStep();
                if (monsterCount >= MonsterCreator.Instance.GetTotalCount()) {
                    if (LevelMgr.Instance.IsEndlessLevel() || LevelMgr.Instance.IsTutorialLevel()) {
                        monsterCount = 0;
                    }
                    else {
                        Messenger.Broadcast("BallOver");
                    }
                }
            }
            // The path-0 tail is adjusted before removal, so endOfList0 stays correct.
            RemoveMonsterFromList(m);
            List<int> shootableMonster = GetShootableMonster();
            // If the shooter's current kind (below 5) no longer exists in the chain, a random
            // present kind replaces it; tutorials keep their kind.
            if (!shootableMonster.Contains(ShootPoint.Instance.GetNowKind()) && ShootPoint.Instance.GetNowKind() < 5 && !LevelMgr.Instance.IsTutorialLevel()) {
                ShootPoint.Instance.SetNowKind(shootableMonster[UnityEngine.Random.Range(0, shootableMonster.Count)]);
            }
        }
        // Every auxiliary list drops m as well, so no timer or pass touches a monster that has
        // left the chain.
        if (attractingList.Contains(m)) {
            attractingList.Remove(m);
        }
        if (backingList.Contains(m)) {
            backingList.Remove(m);
        }
        if (pushList.Contains(m)) {
            pushList.Remove(m);
        }
        if (removedList.Contains(m)) {
            removedList.Remove(m);
        }
        if (removedList2.Contains(m)) {
            removedList2.Remove(m);
        }
        // Exiting monsters pass false so they can be parked and reused later.
        if (isDespawn) {
            m.SelfDespawn();
        }
    }

    //显示结束分数
    public void ShowEndScore() {
        // Passes the front step recorded when the chain shrank to two or fewer.
        ScoreMgr.Instance.ShowEndScore(lastStep);
    }
    public bool HasNearMonster(Monster m, bool front = true) {
        // The front check is false when there is no monster ahead; the rear check stays true for
        // the tail.
        bool result = true;
        int index = myList.IndexOf(m);
        if (front) {
            if (index <= 0 || !IsNearEach(myList[index - 1], m)) {
                result = false;
            }
        }
        else if (index != myList.Count - 1) {
            result = IsNearEach(myList[index + 1], m);
        }
        return result;
    }
    private void CheckAttractAll() {
        // Attraction is not rebuilt during speed-up, where it would fight the forced advance.
        if (IsSpeedUp) {
            return;
        }
        attractingList.Clear();
        numAttrackt = 0;
        bool noAttract = true;
        for (int i = 0; i < myList.Count - 1; i++) {
            Monster monster = myList[i];
            Monster nextMonster = myList[i + 1];
            // Scanning from the front, the first gap over 90 steps between two monsters of the
            // same kind, or before a kind-0 monster, starts one attraction group; later gaps wait
            // for a later call.
            if (GetDeltaStep(monster, nextMonster) > disStep + 40f && (monster.GetKind() == nextMonster.GetKind() || nextMonster.GetKind() == 0)) {
                CheckAttract(i);
                noAttract = false;
                break;
            }
        }
        // No qualifying gap ends the combo.
        if (noAttract) {
            ScoreMgr.Instance.ResetCombo();
        }
    }

/// <summary>
/// 检查是否在颜色相同的怪之间
/// </summary>
/// <param name="index">索引.</param>
/// <param name="addition">是否为追加检查（不重置吸引速度）</param>
private void CheckAttract(int index, bool addition = false) {
        // Needs a monster behind index, so the range is 0 to Count-2.
        if (index < 0 || index > myList.Count - 2) {
            return;
        }
        int i = index;
        if (!addition) {
            // A non-additional check restarts the attraction speed controller.
            GetSC("attrack").Init(3f, 3f);
        }
        if (myList[i].GetKind() == myList[i + 1].GetKind() || myList[i + 1].GetKind() == 0) {
            // Kind-0 pushers never roll back, and a gap of 90 steps or less needs no pull.
            if (!pushList.Contains(myList[i]) && GetDeltaStep(myList[i + 1], myList[i]) > disStep + 40f) {
                numAttrackt++;
                myList[i].myState = MonsterState.BACKING;
                attractingList.Add(myList[i]);
                // The group is the gap's front monster plus every monster ahead of it packed
                // within 80 steps, listed rear first so Update moves the rearmost and drags the
                // rest.
                while (i > 0 && GetDeltaStep(myList[i - 1], myList[i]) < disStep + 30f) {
                    attractingList.Add(myList[i - 1]);
                    i--;
                }
            }
        }
    }

/// <summary>
/// 怪物碰撞时 计算插入索引
/// </summary>
/// <returns>插入索引</returns>
/// <param name="baseIndex">Base index.</param>
/// <param name="baseStep">Base step.</param>
/// <param name="myPos">自身位置.</param>
private int GetInsertIndex(int baseIndex, float baseStep, Vector3 myPos, int pathId = 0) {
        // Samples the path 20 steps behind and 20 ahead of the hit monster; near the entrance
        // (baseStep below 70, e.g. 60 gives 40) the shot always takes the hit monster's slot.
        float behindStep = baseStep - 20f;
        if (behindStep < 50f) {
            return baseIndex;
        }
        float aheadStep = baseStep + 20f;
        Vector3 behindPos = LevelMgr.Instance.GetPosByStep(behindStep, pathId);
        Vector3 aheadPos = LevelMgr.Instance.GetPosByStep(aheadStep, pathId);
        // Closer to the behind point means m arrived from the tail side and is placed at
        // baseIndex+1.
        if (GetDistSqr(myPos, behindPos) < GetDistSqr(myPos, aheadPos)) {
            return baseIndex + 1;
        }
        return baseIndex;
    }
    private void Start() {
        monsterCount = 0;
        numAttrackt = 0;
        // The base speed is fixed at 100 here, replacing the field's initial 160, and the debug
        // multiplier applies on top.
        stepSpeed = 100f;
        lostHealth = 0;
        ReLifeTime = 0;
        if (LevelDebuger.UseDebuger) {
            stepSpeed *= LevelDebuger.Speed;
        }
        LevelMgr.Instance.LoadPathFile();
        SoundMgr.Instance.LoadSound("back");
        SoundMgr.Instance.LoadSound("calcMusic");
        SoundMgr.Instance.LoadSound("bomb");
        SoundMgr.Instance.LoadMusic("m1");
        SoundMgr.Instance.PlaySound("m1", true);
        SoundMgr.Instance.LoadSound("run");
        SoundMgr.Instance.SetVol("m1", 0.4f);
        SoundMgr.Instance.LoadSound("flash");
        // These three names are the only ones GetSC asks for, so they must be registered before
        // any speed call.
        SCMgr = new SpeedControllerMgr();
        SCMgr.AddSC("back");
        SCMgr.AddSC("attrack");
        SCMgr.AddSC("run");
        GetSC("run").SetSpeed(1f);
        // Clears both wave rests and the chain, keeping nothing from earlier play.
        RestDone(-1);
        ClearAllMonsters(true, false);
        // Paired with the removal in OnDestroy.
        Messenger<string>.AddListener("SpeedControlDone", SpeedControlDone);
        if (!LevelMgr.Instance.IsTutorialLevel()) {
            curWaveCount = MonsterCreator.Instance.GetCurWave().ElementNum;
        }
        waveNum = 0;
    }

/// <summary>
/// 按倍数设置行进速度.
/// </summary>
/// <param name="mult">倍数.</param>
public void MultStepSpeed(float mult) {
        // Sets the speed from the base 100, so the debug multiplier from Start is not kept.
        stepSpeed = 100f * mult;
    }

/// <summary>
/// 场景销毁，清除路径表并移除监听
/// </summary>
    private void OnDestroy() {
        iTweenPath.ClearPath();
        Messenger<string>.RemoveListener("SpeedControlDone", SpeedControlDone);
    }

/// <summary>
/// 速度控制完毕
/// </summary>
/// <param name="name">Name.</param>
private void SpeedControlDone(string name) {
        // Only the end of the back controller has an effect: it empties the backing list and
        // restarts the run ramp.
        switch (name) {
        case "back":
            ClearBackList();
            break;
        case "attrack":
            break;
        case "run":
            break;
        }
    }

/// <summary>
/// 在一定时间减慢速度
/// </summary>
/// <param name="_speed">当前速度.</param>
/// <param name="tarSpeed">目标速度.</param>
/// <param name="time">时间.</param>
public void OnSlow(float _speed, float tarSpeed, float time) {
        // The run controller starts at _speed and moves to tarSpeed over time, scaling all forward
        // motion.
        GetSC("run").SetSpeed(_speed);
        GetSC("run").SetAcc(tarSpeed, time);
    }

/// <summary>
/// 调整怪物顺序
/// </summary>
public void OnAjustBird() {
        myAjuster.ReTideBirds(myList);
    }

/// <summary>
/// 让全部怪物后退
/// </summary>
public void OnBack() {
        // Every monster is listed front to tail, so the front one is driven backward and each
        // follower is shoved behind it.
        backingList.Clear();
        for (int i = 0; i < myList.Count; i++) {
            backingList.Add(myList[i]);
        }
        GetSC("back").SetSpeed(10f);
        GetSC("back").SetAcc(2f, 2f);
    }

/// <summary>
/// 增加怪物
/// </summary>
/// <param name="m">M.</param>
    private void AddMonsterToList(Monster m) {
        // Path-0 monsters go right after the current path-0 tail and become the new tail; path-1
        // monsters append at the list's end.
        if (m.PathId == 0) {
            myList.Insert(endOfList0, m);
            endMonster = m;
        }
        else {
            myList.Add(m);
        }
    }

/// <summary>
/// 移除怪物
/// </summary>
/// <param name="m">M.</param>
    private void RemoveMonsterFromList(Monster m) {
        // Moves the path-0 tail to the monster before it; if the tail was at index 0, the index of
        // -1 throws and the tail becomes null.
        if (m.PathId == 0 && endMonster != null && endMonster == m) {
            try {
                endMonster = myList[myList.IndexOf(endMonster) - 1];
            }
            catch {
                endMonster = null;
            }
        }
        myList.Remove(m);
    }

/// <summary>
/// 为教程生成待加入的怪物清单
/// </summary>
/// <param name="_list">怪物颜色清单.</param>
public void SetRemoveListForTutorial(List<int> _list) {
        // Re-entry takes from the end of removedList, so the supplied list enters in reverse
        // order.
        ClearAllMonsters();
        foreach (int item in _list) {
            removedList.Add(MonsterCreator.Instance.NewMonster(item));
        }
        if (LevelMgr.Instance.GetCurLevel() == 4) {
            // Reversing puts the list in entry order, so indices 6 and 14 mark the 7th and 15th
            // monsters to enter; level 4 needs at least 15 entries.
            removedList.Reverse();
            removedList[6].SetSpecial(SpecialState.BOMB);
            removedList[14].SetSpecial(SpecialState.BOMB);
            removedList.Reverse();
        }
    }
    private void AddMonster(int pathId = 0) {
        Monster monster;
        // New monsters are created only when the path's re-entry list is empty; otherwise a parked
        // monster returns first.
        if (removedList.Count < 1 && (pathId == 0)
            || (removedList2.Count < 1 && pathId == 1)) {
            if (LevelMgr.Instance.IsTutorialLevel()) {
                monster = MonsterCreator.Instance.TutorialNext();
            }
            else if (LevelMgr.Instance.IsEndlessLevel()) {
                monster = MonsterCreator.Instance.UnLimitedNext();
            }
            else if (pathId == 1) {
                monster = MonsterCreator.Instance.List2Next();
            }
            else {
                monster = MonsterCreator.Instance.Next();
            }
            // Endless configurations do not count toward the level total.
            if (!LevelConfig.NeedEndless) {
                monsterCount++;
            }
            waveNum++;
        }
        else {
            // The most recently parked monster re-enters first.
            if (pathId == 0) {
                monster = removedList[removedList.Count - 1];
                removedList.Remove(monster);
            }
            else {
                monster = removedList2[removedList2.Count - 1];
                removedList2.Remove(monster);
            }
        }
        if (monster != null) {
            monster.PathId = pathId;
            monster.SetStep(1f);
            AddMonsterToList(monster);
            // A kind-0 monster is pushed forward by Update and starts the pause for its path.
            if (monster.GetKind() == 0) {
                pushList.Add(monster);
                // The pause uses the wave's appear time when under 30 s; a tutorial past step 8
                // waits 20 s; otherwise the flag is set with no timer and waits for RestDone from
                // Update.
                if (!LevelMgr.Instance.IsTutorialLevel() && MonsterCreator.Instance.GetCurWave().GetAppearTime() < 30f) {
                    WaveRest(MonsterCreator.Instance.GetCurWave().GetAppearTime(), pathId);
                    Debug.Log("WaveRest(MonsterCreator");
                }
                else if (LevelMgr.Instance.IsTutorialLevel() && TutorialMgr.Step > 8) {
                    WaveRest(20f, pathId);
                    Debug.Log("WaveRest(20f,pathId)");
                }
                else {
                    Debug.Log("waveRest[pathId]");
                    waveRest[pathId] = true;
                }
            }
            // After more than curWaveCount additions the counter restarts with the next wave's
            // size.
            if (waveNum > curWaveCount) {
                if (!LevelMgr.Instance.IsTutorialLevel()) {
                    curWaveCount = MonsterCreator.Instance.GetCurWave().ElementNum;
                }
                waveNum = 0;
            }
        }
        // A gap over about 70.7 units (disSqr×2 = 5000) between the two last-listed monsters
        // triggers an attraction check.
        if (myList.Count > 1 && GetDistSqr(myList[myList.Count - 1].transform.position, myList[myList.Count - 2].transform.position) > disSqr * 2f && !IsSpeedUp) {
            CheckAttractAll();
        }
    }

/// <summary>
/// 波次停顿结束
/// </summary>
/// <param name="pathId">路径ID，-1表示全部.</param>
private void RestDone(int pathId = -1) {
        // Path -1 releases both paths.
        if (pathId == -1) {
            waveRest[0] = false;
            waveRest[1] = false;
        }
        else {
            waveRest[pathId] = false;
        }
    }
    /// <summary>
    /// These wrappers exist so Invoke can reach RestDone by a name built from the path id, so
    /// pathId must be 0 or 1.
    /// </summary>
    private void RestDone0() {
        RestDone(0);
    }
    private void RestDone1() {
        RestDone(1);
    }
    /// <summary>
    /// 波次停顿
    /// </summary>
    /// <param name="time">时间.</param>
    /// <param name="pathId">pathId.</param>
    public void WaveRest(float time, int pathId = 0) {
        // The pending timer is cancelled first, so the latest call decides when the pause ends.
        waveRest[pathId] = true;
        CancelInvoke("RestDone" + pathId);
        Invoke("RestDone" + pathId, time);
    }

/// <summary>
/// 检查是否加入怪物方式
/// </summary>
private void CheckAddMonster() {
        // Each frame adds at most one monster per path.
        if (LevelConfig.DoublePath) {
            if (CanAddMonster(0)) {
                AddMonster(0);
            }
            if (CanAddMonster(1)) {
                AddMonster(1);
            }
        } else {
            if (CanAddMonster(0)) {
                AddMonster();
            }
        }
    }

/// <summary>
/// 检查是否加入怪物
/// </summary>
/// <returns>是否可以</returns>
/// <param name="pathId">路径id.</param>
private bool CanAddMonster(int pathId = 0) {
        // A path is blocked while paused, once more than the total count has been created, while
        // its tail is within 50 steps of the entrance, while anything is backing, or after the
        // game ends.
        if (waveRest[pathId]) {
            return false;
        }
        bool result = true;
        Vector3 posByStep = LevelMgr.Instance.GetPosByStep(1f, pathId);
        if (LevelConfig.DoublePath) {
            Monster tarMonster = null;
            if (myList.Count > 0) {
                if (pathId == 1) {
                    // Path 1's tail exists only when the list has entries past the path-0 segment.
                    if (endOfList0 < myList.Count) {
                        tarMonster = myList[myList.Count - 1];
                    }
                } else {
                    if (endMonster != null) {
                        tarMonster = endMonster;
                    }
                }
            }
            if (monsterCount > MonsterCreator.Instance.GetTotalCount() || (myList.Count > 0 && tarMonster != null && tarMonster.GetStep() < 50f) || (backingList.Count > 0 || GameStateController.Instance.GetGameState() == GameState.END)) {
                result = false;
            }
        } else {
            if (monsterCount > MonsterCreator.Instance.GetTotalCount() || (myList.Count > 0 && myList[myList.Count - 1].GetStep() < 50f) || (backingList.Count > 0 || GameStateController.Instance.GetGameState() == GameState.END)) {
                result = false;
            }
        }
        return result;
    }
    private bool CheckSlowed(int index) {
        if (myList[index].IsSlowed) {
            return true;
        }
        for (int i = index; i < myList.Count - 1; i++) {
            if (!IsNearEach(myList[i], myList[i + 1])) {
                break;
            }
            if (myList[i + 1].IsSlowed) {
                return true;
            }
        }
        for (int j = index; j > 1; j--) {
            if (!IsNearEach(myList[j], myList[j - 1])) {
                break;
            }
            if (myList[j - 1].IsSlowed) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// While any monster is pushing, normal advance, attraction, backing and ball-in checks in
    /// Update are skipped.
    /// </summary>
    public bool IsPushingBall() {
        foreach(Monster item in myList) {
            if (item.myState == MonsterState.PUSHING) {
                return true;
            }
        }
        return false;
    }
    private float GetDeltaStep(Monster m1, Monster m2) {
        return Mathf.Abs(m1.GetStep() - m2.GetStep());
    }
    public bool IsAjusting() {
        return myAjuster.IsAjusting;
    }
    /// <summary>
    /// In a double path, the first moving monster of each segment is found and the one further
    /// along is returned; index errors are swallowed, giving whatever was found.
    /// </summary>
    private Monster GetFirstMovingMonster() {
        Monster result = null;
        if (myList.Count > 0) {
            if (LevelConfig.DoublePath) {
                try {
                    for (int i = 0; i < endOfList0; i++) {
                        if (myList[i].IsMoving()) {
                            result = myList[i];
                            break;
                        }
                    }
                    for (int j = endOfList0; j < myList.Count; j++) {
                        if (myList[j].IsMoving()) {
                            if (result == null || myList[j].GetStep() > result.GetStep()) {
                                result = myList[j];
                            }
                            break;
                        }
                    }
                } catch {
                }
            }
            else {
                for (int k = 0; k < myList.Count; k++) {
                    if (myList[k].IsMoving()) {
                        result = myList[k];
                        break;
                    }
                }
            }
        }
        return result;
    }
    private void TutorialStepAdd() {
        Messenger.Broadcast("StepAdd");
    }
    private void CheckSpecail() {
        if (LevelMgr.Instance.IsNormalLevel() && myList.Count > 1) {
        }
    }
    private void Update() {
        // Order matters: monsters enter, controllers tick, front kind-0 monsters leave, then
        // forward motion, spacing, attraction, backing, exits and ball-ins.
        CheckAddMonster();
        SCMgr.Update(UtilAlgorithm.GetDeltaTime());
        if (myList.Count > 0) {
            float speedMult = 1f;
            // A kind-0 monster at the front of either path segment is removed instead of reaching
            // the end.
            if (myList[0].GetKind() == 0) {
                OnRemoved(myList[0]);
            }
            if (LevelConfig.DoublePath) {
                try {
                    if (endOfList0 < myList.Count && myList[endOfList0].GetKind() == 0) {
                        OnRemoved(myList[endOfList0]);
                    }
                } catch {
                }
            }
            // While a pusher is active, forward motion is skipped and only the spacing pass runs.
            if (!IsPushingBall() && myList.Count > 0) {
                float moveMult = frozen ? 0f : 1f;
                Monster monster = myList[0];
                if (LevelMgr.Instance.IsTutorialLevel()) {
                    // Tutorial steps choose their own speed-up windows; some of them advance the
                    // tutorial step when the speed-up ends.
                    if (TutorialMgr.Step < 6) {
                        if (GameStateController.Instance.GetGameState() == GameState.RUN && myList.Count < 30 && monster.GetStep() < 800f) {
                            if (myList.Count < 10 && !IsSpeedUp && (TutorialMgr.Step == 0 || TutorialMgr.Step == 3)) {
                                if (moveMult != 0f) {
                                    SoundMgr.Instance.PlaySound("run");
                                }
                                IsSpeedUp = true;
                            }
                        }
                        else if (IsSpeedUp) {
                            SoundMgr.Instance.StopSound("run");
                            Messenger.Broadcast("StepAdd");
                            IsSpeedUp = false;
                        }
                    } else if (TutorialMgr.Step == 10) {
                        if (GameStateController.Instance.GetGameState() == GameState.RUN && myList.Count < 30 && monster.GetStep() < 1500f && myList[myList.Count - 1].GetKind() != 0 && attractingList.Count < 1 && backingList.Count < 1) {
                            if (myList.Count < 10 && !IsSpeedUp) {
                                SoundMgr.Instance.PlaySound("run");
                                IsSpeedUp = true;
                            }
                        } else if (IsSpeedUp) {
                            SoundMgr.Instance.StopSound("run");
                            IsSpeedUp = false;
                        }
                    } else if (GameStateController.Instance.GetGameState() == GameState.RUN && monster.GetStep() < LevelMgr.Instance.GetPathLength(0) - 200f) {
                        if (myList.Count < 10 && !IsSpeedUp && TutorialMgr.Step == 7) {
                            SoundMgr.Instance.PlaySound("run");
                            IsSpeedUp = true;
                        }
                    } else if (IsSpeedUp) {
                        SoundMgr.Instance.StopSound("run");
                        IsSpeedUp = false;
                        speedMult = 0.3f;
                        Invoke("TutorialStepAdd", 3f);
                    }
                } else if (GameStateController.Instance.GetGameState() == GameState.RUN && myList.Count < 30 && monster.GetStep() < 1500f && myList[myList.Count - 1].GetKind() != 0 && attractingList.Count < 1 && backingList.Count < 1 && !LevelConfig.DoublePath) {
                    if (myList.Count < 10 && !IsSpeedUp) {
                        if (moveMult != 0f) {
                            SoundMgr.Instance.PlaySound("run");
                        }
                        IsSpeedUp = true;
                    }
                } else if (IsSpeedUp) {
                    SoundMgr.Instance.StopSound("run");
                    IsSpeedUp = false;
                }
                if (IsSpeedUp) {
                    // Speed-up runs at 8× and forces the run controller to 1.
                    speedMult = 8f;
                    GetSC("run").SetSpeed(1f);
                } else {
                    Monster firstMovingMonster = GetFirstMovingMonster();
                    // When the leading moving monster is within 500 steps of its path's end,
                    // movement drops to 0.3× and the ticking signal turns on.
                    if (firstMovingMonster != null && firstMovingMonster.GetStep() > LevelMgr.Instance.GetPathLength(firstMovingMonster.PathId) - 500f) {
                        IsSpeedDown = true;
                        GameStateController.Instance.SetTicking(true);
                        speedMult = 0.3f;
                    } else {
                        GameStateController.Instance.SetTicking(false);
                        IsSpeedDown = false;
                        speedMult = 1f;
                    }
                }
                // Freezing overrides RINGRUN's 0.1×, and Pause stops movement entirely.
                if (GameStateController.Instance.GetGameState() == GameState.RINGRUN && !frozen) {
                    moveMult = 0.1f;
                }
                if (Pause) {
                    moveMult = 0f;
                }
                // Example: dt 0.02, stepSpeed 100, all multipliers 1 and run speed 1 give 2 steps
                // this frame.
                float stepDelta = UtilAlgorithm.GetDeltaTime() * stepSpeed * moveMult * speedMult * GetSC("run").GetSpeed();
                // Only the tail is driven; the spacing pass below pushes everything ahead of it.
                myList[myList.Count - 1].AddStep(stepDelta);
                if (LevelConfig.DoublePath && endMonster != null) {
                    // With a double path, the path-0 tail is driven too, since the last list entry
                    // belongs to path 1.
                    endMonster.AddStep(stepDelta);
                }
                // Pushers advance on their own and skip the slow-down multiplier unless the chain
                // is slowing near the end.
                foreach(Monster item in pushList) {
                    if (myList[myList.Count - 1] == item || (endMonster != null && endMonster == item)) {
                        continue;
                    }
                    if (IsSpeedDown) {
                        item.AddStep(UtilAlgorithm.GetDeltaTime() * stepSpeed * moveMult * speedMult * GetSC("run").GetSpeed());
                    } else {
                        item.AddStep(UtilAlgorithm.GetDeltaTime() * stepSpeed * moveMult * GetSC("run").GetSpeed());
                    }
                }
            }
            // Runs from the tail toward the front so each push carries forward through the chain
            // in one frame.
            for (int i = myList.Count - 2; i >= 0; i--) {
                // The path-0 tail is skipped because the monster after it in the list is path 1's
                // front, not its follower.
                if (myList[i].myState == MonsterState.PUSHING || myList[i] == endMonster) {
                    continue;
                }
                // Behind a pushing monster, the one ahead is nudged one step at a time until 50
                // units apart, giving up after 50 nudges.
                if (myList[i + 1].myState == MonsterState.PUSHING) {
                    Vector3 position = myList[i + 1].transform.position;
                    if (GetDistSqr(myList[i].transform.position, position) < disSqr) {
                        int pushTries = 0;
                        while (GetDistSqr(myList[i].transform.position, position) < disSqr) {
                            pushTries++;
                            if (pushTries > disStep) {
                                break;
                            }
                            myList[i].AddStep(1f);
                        }
                    }
                } else {
                    float nextStep = myList[i + 1].GetStep();
                    // A monster closer than disStep to the one behind it, or overtaken by it, must
                    // move.
                    if (GetDeltaStep(myList[i], myList[i + 1]) < disStep || myList[i].GetStep() < nextStep) {
                        // A kind-0 monster, or a kind-16 monster sitting just ahead of a kind-0
                        // one, is removed rather than pushed.
                        if (myList[i].GetKind() == 0 || (myList[i + 1].GetKind() == 0 && myList[i].GetKind() == 16)) {
                            OnRemoved(myList[i]);
                        } else {
                            if (myList[i].GetStep() < nextStep && attractingList.Contains(myList[i])) {
                                CheckAttractAll();
                            }
                            // Otherwise it is placed exactly one spacing ahead, e.g. follower at
                            // 300 puts it at 350, and marked MOVING, which ends its attraction.
                            myList[i].SetStep(nextStep + disStep);
                            myList[i].myState = MonsterState.MOVING;
                        }
                    }
                }
            }
            // The rearmost attracted monster rolls back at the attract speed ×160 per second and
            // the rest trail it.
            if (attractingList.Count > 0 && !IsPushingBall() && !IsSpeedUp) {
                attractingList[0].AddStep(-UtilAlgorithm.GetDeltaTime() * GetSC("attrack").GetSpeed() * 160f);
                // Once that monster is no longer BACKING, the whole attraction ends.
                if (attractingList[0].myState != MonsterState.BACKING) {
                    attractingList.Clear();
                }
                for (int j = 1; j < attractingList.Count; j++) {
                    if (attractingList[j].myState == MonsterState.BACKING) {
                        continue;
                    }
                    float prevStep = attractingList[j - 1].GetStep();
                    // A trailing monster more than one spacing ahead is pulled in to exactly one
                    // spacing, unless it is itself still BACKING.
                    if (GetDeltaStep(attractingList[j], attractingList[j - 1]) > disStep) {
                        attractingList[j].SetStep(prevStep + disStep);
                    }
                }
            }
            // The front of the backing group is driven backward; in a double path, path 1's front
            // is driven too when it is in the group.
            if (backingList.Count > 0 && !IsPushingBall() && !IsSpeedUp) {
                backingList[0].AddStep(-UtilAlgorithm.GetDeltaTime() * GetSC("back").GetSpeed() * stepSpeed);
                if (LevelConfig.DoublePath) {
                    try {
                        if (backingList.IndexOf(myList[endOfList0]) > 0) {
                            myList[endOfList0].AddStep(-UtilAlgorithm.GetDeltaTime() * GetSC("back").GetSpeed() * stepSpeed);
                        }
                    } catch {
                    }
                }
                for (int k = 1; k < backingList.Count; k++) {
                    float prevStep = backingList[k - 1].GetStep();
                    // Followers closer than one spacing are shoved behind; a kind-0 leader in the
                    // way is removed instead.
                    if (GetDeltaStep(backingList[k], backingList[k - 1]) < disStep) {
                        if (backingList[k - 1].GetKind() == 0) {
                            OnRemoved(backingList[k - 1]);
                        }
                        else {
                            backingList[k].SetStep(prevStep - disStep);
                        }
                    }
                }
            }
            // Monsters pushed back past the entrance (step below 1) leave quietly, are parked out
            // of view and wait in their path's re-entry list.
            for (int l = 0; l < myList.Count; l++) {
                if (myList[l].GetStep() < 1f) {
                    Monster exitedMonster = myList[l];
                    OnRemoved(myList[l], false, false);
                    exitedMonster.transform.position = Vector3.up * 2000f;
                    if (exitedMonster.PathId == 0) {
                        removedList.Add(exitedMonster);
                    } else {
                        removedList2.Add(exitedMonster);
                    }
                    // The removal shifts the list, so the scan restarts and both wave pauses are
                    // lifted.
                    l = 0;
                    RestDone(-1);
                }
            }
            // Ball-ins are checked only when no pushing or attraction is active; 0.99 of the path
            // counts as reaching the end.
            if (myList.Count > 0 && !IsPushingBall() && attractingList.Count < 1) {
                if (myList[0].GetPercent() > 0.99f) {
                    OnBallIn(myList[0]);
                }
                if (LevelConfig.DoublePath && endOfList0 < myList.Count && myList[endOfList0].GetPercent() > 0.99f) {
                    OnBallIn(myList[endOfList0]);
                }
            }
        } else if (GameStateController.Instance.GetGameState() == GameState.RUN) {
            if (!LevelMgr.Instance.IsTutorialLevel() || TutorialMgr.Step > 8) {
                RestDone(-1);
            }
        }
    }
    /// <summary>
    /// The monster leaves without an explosion; in RUN each arrival costs one health, and reaching
    /// the limit ends the game.
    /// </summary>
    private void OnBallIn(Monster m) {
        Debug.Log("ballin");
        OnRemoved(m, true, false);
        if (GameStateController.Instance.GetGameState() == GameState.RUN) {
            lostHealth++;
            if (lostHealth >= LevelMgr.Instance.GetCurHealthLimit()) {
                if (LevelMgr.Instance.IsTutorialLevel()) {
                    Messenger.Broadcast("StepAdd");
                } else {
                    Instance.OnGameLost();
                }
            }
        } else {
            // Outside RUN an arrival only switches path.
            Debug.Log("Normal1");
            Messenger<bool>.Broadcast("PathChange", false);
        }
    }
    /// <summary>
    /// isDespawn false parks monsters 2000 units up instead of despawning; clearRemoveList controls
    /// whether parked re-entry monsters are forgotten too.
    /// </summary>
    private void ClearAllMonsters(bool isDespawn = true, bool clearRemoveList = true) {
        if (isDespawn) {
            for (int i = 0; i < myList.Count; i++) {
                myList[i].SelfDespawn();
            }
        }
        else {
            for (int j = 0; j < myList.Count; j++) {
                myList[j].transform.position = Vector3.up * 2000f;
            }
        }
        myList.Clear();
        pushList.Clear();
        attractingList.Clear();
        backingList.Clear();
        if (clearRemoveList) {
            Debug.Log("removedList.Clear();MM<<");
            removedList.Clear();
            removedList2.Clear();
        }
    }

/// <summary>
/// 游戏失败
/// </summary>
/// <param name="_relife">是否允许复活</param>
public void OnGameLost(bool _relife = true) {
        // A time scale of 0 means a loss is already being handled, so repeat calls are ignored.
        if (Time.timeScale == 0f) {
            return;
        }
        Time.timeScale = 0f;
        OnGameLostDelay(_relife);
    }
    public void OnGameLostDelay(bool _relife = true) {
        // Tutorials, calls without relife and relife counts above 2147483646 go straight to game
        // over; other losses increment ReLifeTime and show the relife UI.
        if (!_relife || LevelMgr.Instance.IsTutorialLevel() || ReLifeTime > 2147483646) {
            OnGameOver();
        } else {
            ReLifeTime++;
            InGameUI.Instance.OnGameLost();
        }
    }

/// <summary>
/// 游戏结束
/// </summary>
public void OnGameOver() {
        Messenger<bool>.Broadcast("ShowOverReminder", true);
        // MoveFrom with the object's own position moves nothing; with ignoretimescale it acts as a
        // 2.3 s real-time delay, running while time is stopped, before OnGameOverDelay.
        iTween.MoveFrom(base.gameObject, iTween.Hash("position", base.transform.position, "time", 2.3f, "ignoretimescale", true, "oncomplete", "OnGameOverDelay"));
    }

/// <summary>
/// 游戏结束的延迟处理
/// </summary>
public void OnGameOverDelay() {
        monsterCount = 0;
        ClearAllMonsters();
        // Freezes movement without the 8 s release timer.
        OnFrozenByTutorial();
        GameStateController.Instance.ChangeToState(GameState.END);
        if (LevelMgr.Instance.IsTutorialLevel()) {
            InGameUI.Instance.OnTutorialOver();
        } else {
            InGameUI.Instance.OnGameOver();
        }
        SoundMgr.Instance.StopSound("m1");
        SoundMgr.Instance.PlaySound("calcMusic", false);
    }

/// <summary>
/// 游戏胜利
/// </summary>
public void OnGameWin() {
        monsterCount = 0;
        ClearAllMonsters();
        GameStateController.Instance.ChangeToState(GameState.END);
        Time.timeScale = 0f;
        SoundMgr.Instance.StopSound("m1");
        SoundMgr.Instance.PlaySound("calcMusic", false);
        InGameUI.Instance.OnGameWin();
    }
    public void DisFrozen() {
        Debug.Log("Disfrozen");
        frozen = false;
        ExplosionMgr.Instance.PlayIce(false);
    }
    /// <summary>
    /// Freezing lasts 8 s; a new freeze cancels the pending release and restarts the count.
    /// </summary>
    public void OnFrozen() {
        frozen = true;
        ExplosionMgr.Instance.PlayIce(true);
        CancelInvoke("DisFrozen");
        Invoke("DisFrozen", 8f);
    }
    public void OnFrozenByTutorial() {
        frozen = true;
    }
    public bool IsFrozen() {
        return frozen;
    }
}
