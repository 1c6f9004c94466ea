/// <summary>
/// Shared enumerations; ItemType, PaymentType, BIRDKIND and CONDITIONKIND start at 1, so 0 is none
/// of their members.
/// </summary>
public enum ItemType { Live = 1, Gold, Diamond, Cannon, Skill, ItemGift, SpecialItemGift }

public enum PaymentType { Gold = 1, Diamond, Cash }

// 技能编号与道具表SkillId、飞船技能值的键一致：11为技能充能值，17为复活
public enum Skill { FROZEN = 1, BOMB, AJUST, FIRE, ADDTIME, COLORCHANGE, ERASE, COLORERASE, RANDOMSKILL, SKILLFULL, BOMBCHANGE = 12, GOLDPOWER, ERASE2, BALLBACK, SCOREPOWER, REPLACEBALL = 20 }

// 与波数据里的buff编号一致：1为同色一对，6为金矿
public enum SpecialState { NULL = 0, EAT = 2, SHEILD, BOMB, GOLD = 6 }

/// <summary>
/// The six bird colours run from 1 to 6.
/// </summary>
public enum BIRDKIND { YELLOW = 1, GREEN, BLUE, RED, PURPLE, ORANGE }

public enum MISSIONTYPE { BOSSKILLER, SCOREGET, COMBO, NORMALCLEAR, BUFFCLEAR, SPECIALCLEAR }

public enum CONDITIONKIND { CLEARBIRD = 1, COMBO, DEFEATBAD, SAVE, SCORE, TIMELIMIT }

public enum TaskEnum { special_stage_num = 1 }

public enum TitleButtonStatus { Choice, Unchoice }

public enum Module { MainModule, CannonModule, PreparedModule, LevelChooseModule, BuyModule }

public enum FightMode { SOLO }

public enum MonsterState { IDLE, MOVING, PUSHING, BACKING }

/// <summary>
/// RUN is the only state in which the countdown runs and bosses fire.
/// </summary>
public enum GameState { START, RUN, RINGRUN, PAUSE, END }

/// <summary>
/// A STANDING boss stays in place; every other type keeps roaming.
/// </summary>
public enum BOSSTYPE { STANDING, BULL, TWEEN, MOVING }

public enum FIRETYPE { NORMAL }

public enum SERVER { LoginServer, GameServer }
