/// <summary>
/// Holds a shared static level number, starting at 1.
/// </summary>
public class MapMaker
{
    public static int LevelToMake = 1;
}
