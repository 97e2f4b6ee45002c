using UnityEngine;

// Extremely simple script that makes its game object hide if the full version is unlocked
public class LiteOnly : MonoBehaviour
{
    /// <summary>
    /// It starts hidden, and only a later activation shows it, and only in the lite edition.
    /// </summary>
    void Awake()
    {
        // Hide asap so we avoid one frame flash
        gameObject.SetActive(false);
    }
	
    void OnEnable()
    {
        if (SavedGameState.FullVersion)
        {
            gameObject.SetActive(false);
        }
    }
}
