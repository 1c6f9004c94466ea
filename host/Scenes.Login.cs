/// <summary>The login scene (the first scene): version check, QQ and guest login, enter.</summary>
public static partial class Scenes
{
    static void Login()
    {
        Obj("UIRoot/Camera", "Camera");
    }
}
