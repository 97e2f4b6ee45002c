/*
 * Sets the UILabel's font from LocalisedFontManager.Current on Start and whenever OnLocalize is
 * called.
 */
using UnityEngine;

public class LocalizeFont : MonoBehaviour {
    void Start() {
        OnLocalize();
    }

    void OnLocalize() {
        var label = GetComponent<UILabel>();
        if (label != null) {
            label.ambigiousFont = LocalisedFontManager.Current;
        }
    }
}
