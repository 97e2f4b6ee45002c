/*
 * A sprite star that switches the UISprite on the same object between the earned and unearned
 * sprite names, and does nothing when there is none.
 */
using UnityEngine;

public class LevelMarkerStarSprite : LevelMarkerStar
{
    public string StarSpriteName, NoStarSpriteName;

    public override void Show(bool state)
    {
        UISprite sprite = gameObject.GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = state ? StarSpriteName : NoStarSpriteName;
        }
    }
}
