/// <summary>The level scenes, named by the level number ("1".."16", bosses "10001"/"10002", endless "-1",
/// tutorial "-2").</summary>
public static partial class Scenes
{
    static void Level(int level)
    {
        Obj("Main Camera", "Camera");
        Obj("UI Root (2D)/InGameUI/Panel");
        Obj("LevelConfig", "LevelConfig");
    }
}
