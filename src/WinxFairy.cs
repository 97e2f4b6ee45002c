/// <summary>
/// The fairies of the main menu, one per avatar.
/// </summary>
public enum WinxFairy
{
    Coral,
    Pearl,
    Kelp
}
