using UnityEngine;

/// <summary>
/// One requirement of the unlock popup: got/need, coloured by whether the need is met.
/// </summary>
public class UnlockRequirement : MonoBehaviour
{
    public UILabel Label;
    public Color MetColour, MissingColour;

    public void Set(int got, int need)
    {
        Label.text = got.ToString("n0") + "/" + need.ToString("n0");
        Label.color = got >= need ? MetColour : MissingColour;
    }
}
