using UnityEngine;

/// <summary>
/// The loading screen of the common UI; SceneManager shows it while a scene loads.
/// </summary>
public class UISceneLoading : MonoBehaviour
{
}
