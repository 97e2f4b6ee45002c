using UnityEngine;

/// <summary>
/// The main menu's avatars. The first comes on stage at start; each tap sends the one on stage
/// home and brings the next in turn.
/// </summary>
public class MenuAvatarSelecter : MonoBehaviour
{
    public MainMenuAvatar[] Avatars;
    public Transform Stage;
    private int current = 0;

    void Start()
    {
        Avatars[current].SwimTo(Stage.position);
    }

    public void SelectNext()
    {
        Avatars[current].SwimHome();
        current = (current + 1) % Avatars.Length;
        Avatars[current].SwimTo(Stage.position);
    }
}
