using System.Collections.Generic;

public enum Cheat
{
    ANYLEVEL
}

/// <summary>
/// Cheats, kept in memory only. Nothing in the game switches one on.
/// </summary>
public static class CheatManager
{
    private static readonly HashSet<Cheat> activeCheats = new HashSet<Cheat>();

    public static bool isActive(Cheat cheat)
    {
        return activeCheats.Contains(cheat);
    }

    public static void setActive(Cheat cheat, bool active)
    {
        if (active)
        {
            activeCheats.Add(cheat);
        }
        else
        {
            activeCheats.Remove(cheat);
        }
    }
}
