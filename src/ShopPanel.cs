using UnityEngine;

/// <summary>
/// The gem shop panel of the scene. It hides itself at start and is shown through SetShopActive.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    private static ShopPanel instance;

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public static void SetShopActive(bool active)
    {
        if (instance != null)
        {
            instance.gameObject.SetActive(active);
        }
    }
}
