// 选关模块 (大地图上的界面)
public class LevelChooseModule : BaseModuleScript {
}
