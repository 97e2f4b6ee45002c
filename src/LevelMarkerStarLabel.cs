/*
 * A text star that always shows the filled glyph and marks earned or unearned only by choosing
 * StarColour or NoStarColour.
 */
using UnityEngine;

public class LevelMarkerStarLabel : LevelMarkerStar
{
    private const string filledStar = "★";
    public Color StarColour, NoStarColour;

    public override void Show(bool state)
    {
        UILabel label = gameObject.GetComponent<UILabel>();
        if (label != null)
        {
            label.text = filledStar;
            label.color = state ? StarColour : NoStarColour;
        }
    }
}
