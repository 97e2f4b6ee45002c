/*
 * Base star widget for level markers; Show does nothing unless a subclass overrides it.
 */
using UnityEngine;

public abstract class LevelMarkerStar : MonoBehaviour
{
    public virtual void Show(bool state)
    {
        
    }
}
