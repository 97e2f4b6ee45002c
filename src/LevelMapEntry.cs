using UnityEngine;
using System.Globalization;

/// <summary>
/// One level of the map file, from a line LevelId,X,Y,Category,NeedStars/NeedGems. The position is
/// in grid units.
/// </summary>
public class LevelMapEntry
{
    public enum LevelCategory
    {
        Normal,
        Gated,
        Infinite,
        Boss
    }

    public string LevelId;
    public Vector2 Position;
    public LevelCategory Category;
    public int NeedStars;
    public int NeedGems;

    public LevelMapEntry(string[] fields)
    {
        LevelId = fields[0];
        Position = new Vector2(float.Parse(fields[1], CultureInfo.InvariantCulture),
            float.Parse(fields[2], CultureInfo.InvariantCulture));
        Category = (LevelCategory)System.Enum.Parse(typeof(LevelCategory), fields[3]);
        string[] needs = fields[4].Split('/');
        NeedStars = int.Parse(needs[0], CultureInfo.InvariantCulture);
        NeedGems = int.Parse(needs[1], CultureInfo.InvariantCulture);
    }
}
