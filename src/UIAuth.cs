/*
 * Chooses which login buttons appear, and receives login button clicks. authButton is indexed by
 * eState, so its order must match the enum: Google, Facebook, Fenvirio, Guest. On Android, Awake
 * hides Google and Facebook and shows Fenvirio, and it shows Guest only when the server type is
 * Test or below. On other platforms, the buttons keep their scene state.
 */
using UnityEngine;
using System;

public class UIAuth : MonoBehaviour
{
    public enum eState
    {
        Google,
        Facebook,
        Fenvirio,
        Guest
    }

    public GameObject[] authButton;

    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            authButton[(int)eState.Google].SetActive(false);
            authButton[(int)eState.Facebook].SetActive(false);
            authButton[(int)eState.Fenvirio].SetActive(true);

            // Relies on the ordering of ServerType values: every type at or below Test shows the
            // guest button.
            if(Root.Instance.buildSettings.serverType <= BuildSettings.ServerType.Test)
            {
                authButton[(int)eState.Guest].SetActive(true);
            }
            else
            {
                authButton[(int)eState.Guest].SetActive(false);
            }
        }
    }

    void OnClickLogin(GameObject go)
    {
        // The clicked object's name selects the branch, and "Login" is tested before "Guest".
        if (go.name.Contains("Login"))
        {
        }
        else if (go.name.Contains("Guest"))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Root.Instance.buildSettings.serverType <= BuildSettings.ServerType.Test)
                {

                }
            }
        }
    }
}
