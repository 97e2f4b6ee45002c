using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's friends, as the social login fills them in.
/// </summary>
public class FacebookManager : MonoBehaviour
{
    public List<FaceBookProfile> Friends = new List<FaceBookProfile>();

    // levelNumber is one-based.
    public List<FaceBookProfile> getPlayerList(int levelNumber)
    {
        return Friends.FindAll(friend => friend.Level == levelNumber);
    }
}
