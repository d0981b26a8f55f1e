/*
 * Runs the nation selection screen. Buttons are named after ENation members. Clicking one resets
 * the other buttons to "Normal", marks the clicked one "Selected" and records currentNation. It
 * then closes CharacterInfo if open, waits one second, reopens it and broadcasts the nation for
 * UICharacterInfo to display. UICreateNickname later reads currentNation. A cancel message from
 * CharacterInfo clears the selection. The select button sends new users to nickname creation, and
 * sends logged-in users to the lobby when the chosen nation is owned and currently selected. The
 * "Unit" sound plays while the screen is enabled.
 */
using UnityEngine;
using System.Collections;

public class UISelectCharacter : UIManager
{
    public UIDraggablePanel dragPanelCharacterList;
    public UICenterOnChild centerOnChild;

    public GameObject[] selectCharacter;
	public GameObject buffDesc;
	public GameObject nationSkillInfo;

    public ENation currentNation = ENation.None;
    private int currentCharacterIndex = 0;

    void RefreshLabels()
    {
        base.RefreshLabels();
    }

    void OnEnable()
    {
        Messenger.AddListener("OnClickSelectNationCancle", OnClickSelectNationCancle);

		Messenger<string>.Broadcast ("PlaySound", "Unit");
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnClickSelectNationCancle", OnClickSelectNationCancle);

		Messenger<string>.Broadcast ("StopSound", "Unit");
	}

    void RefreshCharacterState()
    {
        if (Root.Instance == null)
            return;
    }

    /// <summary>
    /// Same upgrade-chain walk as in UICharacterInfo: returns the last upgrade of the nation's
    /// first actor, or null.
    /// </summary>
    DataActor GetMainCharacterByNation(DataNation nation)
    {
		DataActor actor = nation.GetACTOR_ID (0);
		if (actor != null) {
			while(actor.GetUPGRADE_CHAR_ID() != null)
			{
				actor = actor.GetUPGRADE_CHAR_ID();
			}
			
			return actor;
		}


        return null;
    }

    void OnSelectCharacter(int index)
    {
    }

    void onDragStarted()
    {
    }

    void onDragFinished()
    {

        // The selection handler runs only when the centered panel index actually changes.
        int idx = UIManagerHelper.GetDragPanelIndex(dragPanelCharacterList.gameObject);
        if(currentCharacterIndex != idx)
        {
            currentCharacterIndex = idx;
            OnSelectCharacter(idx);
        }
    }
    #region Click

    void OnClickSelectCharacter(GameObject go)
    {
        if (!Root.Instance.isLoginUser)
        {
			UIWindowManager.Instance.OnShowUIWindow ("CreateNickname", true);
        }
		
        else
        {
            // The scene changes only when the nation is owned and is also the user's selected
            // nation.
            if(Root.Instance.UserInfo.HaveNation(currentNation))
            {
                if (currentNation == (ENation)(Root.Instance.UserInfo.SelectedNation))
                {
                    SceneManager.Instance.ChangeScene("04.Lobby" ,true);
                }
                else
                {
                    string noticeText = string.Empty;
                }
            }
        }
    }

    void OnClickSelectNation(GameObject go)
    {
        // Enum.Parse throws for a button name that is not an exact ENation member name.
        ENation nation = (ENation)System.Enum.Parse( typeof( ENation ), go.name );

        // Re-clicking the current nation does nothing, so the info window is not reloaded.
        if(this.currentNation == nation)
            return; // nothing.

        for(int i = 0; i < selectCharacter.Length; i++)
        {
            if(selectCharacter[i] != go)
            {
                XSUIState otherState = selectCharacter[i].GetComponentInChildren<XSUIState>();
                otherState.SetActive("Normal");
            }
        }

        switch(nation)
        {
        case ENation.SaintWest:
            break;
        case ENation.Green:
            break;
        case ENation.Wasted:
            break;
        case ENation.Marinos:
            break;
        case ENation.Estoris:
            break;
        }

        Debug.LogError(nation.ToString() + ", go : " + go.name);

        XSUIState state = go.GetComponentInChildren<XSUIState>();
        state.SetActive("Selected");

        currentNation = nation;
        // Cancels a pending reopen, so after rapid clicks only the last nation is shown.
        StopAllCoroutines();
        StartCoroutine(OnSelectCharacterInfo());
    }

	IEnumerator OnSelectCharacterInfo()
	{
		UIWindow win = UIWindowManager.Instance.GetUIWindow ("CharacterInfo");
		// Closing first, when the window is already open, makes the reopen run its enable logic
		// again.
		if(win.gameObject.activeSelf) {
			UIWindowManager.Instance.OnShowUIWindow ("CharacterInfo", false);		
		}

		yield return new WaitForSeconds(1f);

		UIWindowManager.Instance.OnShowUIWindow ("CharacterInfo", true);
		// Broadcast after showing the window, because UICharacterInfo only registers its listener
		// in OnEnable.
		Messenger<ENation>.Broadcast ("OnSelectCharacterInfo", currentNation);
	}

    void OnClickSelectNationCancle()
    {
        // Resetting to None lets the next click on any nation, including the previous one, pass
        // the repeat check.
        currentNation = ENation.None;
        for (int i = 0; i < selectCharacter.Length; i++)
        {

            XSUIState state = selectCharacter[i].GetComponentInChildren<XSUIState>();
            state.SetActive("Normal");

        }
    }
    #endregion
}
