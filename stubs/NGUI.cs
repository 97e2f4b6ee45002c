// Stand-in for NGUI, the UI framework: the widgets' state that the game's scripts set and read,
// and the localization table's languages. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
}

public class UILabel : UIWidget
{
    public string text = "";
    public Color color = new Color(1, 1, 1);
    public UnityEngine.Object ambigiousFont;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
    public string normalSprite;
}

public class UIFont : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
    public Action onDragFinished;

    public void UpdateScrollbars(bool recalculateBounds) { }
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) => false;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    public Action onFinished;

    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onFinished != null)
        {
            onFinished();
        }
    }
}

// The languages are the columns after KEY on the first line of Resources/Localization.txt.
public static class Localization
{
    private static string[] languages;
    private static string current;

    public static string[] knownLanguages
    {
        get
        {
            if (languages == null)
            {
                string header = Resources.Load<TextAsset>("Localization").text.Split('\n')[0].Trim();
                languages = header.Split(',').Skip(1).ToArray();
            }
            return languages;
        }
    }

    // Setting the language sends OnLocalize to every active object.
    public static string language
    {
        get { return current; }
        set
        {
            current = value;
            foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                go.SendMessage("OnLocalize");
            }
        }
    }
}
