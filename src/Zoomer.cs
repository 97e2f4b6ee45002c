using UnityEngine;

/// <summary>
/// Zooming of the level map. The map switches it off while it centres on a level.
/// </summary>
public class Zoomer : MonoBehaviour
{
}
