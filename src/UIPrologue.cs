/*
 * Runs the prologue UI: it plays the "Last25SecAtPVP" sound while enabled and stops it when
 * disabled. Skip records the skip in the user action flags, then either starts the prologue battle
 * or removes itself, depending on the loaded scene.
 */
using UnityEngine;

public class UIPrologue : UIManager
{
    public GameObject btnSkip;

    void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        Messenger<string>.Broadcast("PlaySound", "Last25SecAtPVP", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnDisable()
    {
        Messenger<string>.Broadcast("StopSound", "Last25SecAtPVP", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    #region Click
    void OnClickSkip(GameObject go)
    {
        OnFinishedPrologue();
        // Disabling the collider keeps the skip button from being pressed again.
        go.collider.enabled = false;
    }
    #endregion

    void OnFinishedPrologue()
    {
        Root.Instance.SetUserActionFlag(ENewUserAction.ExceptPrologueSkip);

        // In any other scene, only the action flag is set.
        if (Application.loadedLevelName == "03.PrologueBattle")
        {
            Messenger.Broadcast("OnPlayPrologueBattle", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (Application.loadedLevelName == "04.Lobby")
        {
            Destroy(gameObject);
        }
    }
}
