using UnityEngine;

public class FaceBookProfile
{
    public Texture Image;
    public string Name;
    // The one-based level the friend has reached
    public int Level;
}
