using UnityEngine;

/// <summary>
/// The screen fade of the common UI.
/// </summary>
public class FadeInOut : MonoBehaviour
{
}
