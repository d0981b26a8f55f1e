using UnityEngine;

/// <summary>
/// Marks the root object of a window that UIWindowManager opens and closes.
/// </summary>
public class UIWindow : MonoBehaviour
{
}
