/// <summary>
/// Tells whether a string array holds a value, using string equality.
/// </summary>
public static class TextUtils
{
    public static bool Contains(string[] list, string value)
    {
        return System.Array.IndexOf(list, value) >= 0;
    }
}
