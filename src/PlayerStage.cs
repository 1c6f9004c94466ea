//普通关卡与Boss关卡记录同存一处
public class PlayerStage : PlayerBossStage {
	/// <summary>
	/// Key in Player's stage table; the chapter isn't part of it.
	/// </summary>
	public int StageId { get; set; }
	public int ChapterId { get; set; }
	//已取得的金矿
	public int Gold { get; set; }
}
