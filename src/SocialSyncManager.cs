using UnityEngine;

namespace Abyss
{
    public enum Achievement
    {
        Star_50,
        Star_75,
        Star_100
    }
}

/// <summary>
/// Reports achievements to the platform. The scene holds one, reached through instance.
/// </summary>
public class SocialSyncManager : MonoBehaviour
{
    public static SocialSyncManager instance;

    void Awake()
    {
        instance = this;
    }

    public void GiveAchievement(Abyss.Achievement achievement)
    {
        Social.ReportProgress(achievement.ToString(), 100.0, success => { });
    }
}
