/*
 * Shows one friend's picture and name on a map portrait through setup.
 */
using UnityEngine;

public class PlayerPortrait : MonoBehaviour
{
    public UITexture Picture;
    public UILabel NameLabel;

    public void setup(Texture image, string name)
    {
        Picture.mainTexture = image;
        NameLabel.text = name;
    }
}
