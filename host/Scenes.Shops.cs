/// <summary>The main scene's shops, gift dialogs, cannon screens and bag; also the cannon list scene.</summary>
public static partial class Scenes
{
    static void MainShops()
    {
    }
}
