/// <summary>The main scene: the level map, the menu modules, shops and gift dialogs.</summary>
public static partial class Scenes
{
    static void MainScene()
    {
        Obj("UIRoot/Camera/Panel", "Camera");
    }
}
