/*
 * Drives the lobby main menu: user labels, the arena rank icon, and a scrolling list of decks in
 * which each deck shows five character frames. deckIdx tracks the deck scrolled to, while
 * UserInfo.DeckIndex holds the deck the server has accepted. When a page turn or drag ends on a
 * different deck, that deck's slot keys are sent to the server, and an ok reply copies deckIdx
 * into DeckIndex. isDraging blocks new button page turns until the scroll finishes, and the list
 * is rebuilt on enable and on each OnBuildLobbyDeckList broadcast.
 */
using System.Collections;
using UnityEngine;

public class UIMainMenu : UIManager
{
	public GameObject background;

	public XSUIDraggablePanelInventory panelDeck;

	private bool isDraging;

	private int deckIdx;

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// The listener is added here and removed in OnDisable, so rebuild broadcasts reach this menu
	/// only while it is enabled.
	/// </summary>
	private void OnEnable()
	{
		Messenger.AddListener("OnBuildLobbyDeckList", BuildDeckList);
		RefreshLabels();
		BuildDeckList();
		GetButton("SelectCharacter").GetComponent<UISprite>().spriteName = UserInfo.Portrait;
		GetButton("SelectCharacter").GetComponent<UISprite>().MakePixelPerfect();
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("OnBuildLobbyDeckList", BuildDeckList);
	}

	private void RefreshLabels()
	{
		// Labels are matched by GameObject name, inactive ones included; with no UserInfo nothing
		// changes, not even the rank icon.
		UILabel[] labels = base.transform.GetComponentsInChildren<UILabel>(true);
		UserInfo userInfo = Root.Instance.UserInfo;
		if (userInfo == null)
		{
			return;
		}
		foreach (UILabel label in labels)
		{
			string labelName = label.gameObject.name;
			if (labelName == null)
			{
				continue;
			}
			switch (labelName)
			{
			case "labelUserNickName":
				label.text = userInfo.Nickname;
				break;
			case "labelUserLevelValue":
				label.text = string.Empty;
				break;
			case "labelArenaTitleValue":
				if (userInfo.ArenaTitle > 0)
				{
					label.text = Localization.instance.Get("ARENA_" + (EArenaTitle)userInfo.ArenaTitle);
				}
				else
				{
					label.text = "-";
				}
				break;
			}
		}
		UIFilledSprite arenaIcon = GetControlGameObject("IconArenaTitle").GetComponent<UIFilledSprite>();
		if (userInfo.ArenaTitle > 0)
		{
			// Rank icon names use two digits, e.g. ArenaTitle 3 gives Rank_03; zero or below uses
			// Rank_00.
			arenaIcon.spriteName = "Rank_" + userInfo.ArenaTitle.ToString("00");
		}
		else
		{
			arenaIcon.spriteName = "Rank_00";
		}
	}

	private void OnRefreshDeckItem(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++)
		{
			int deckNumber = line.idx * line.go.Length + i;
			if (deckNumber < Root.Instance.UserInfo.MaxCurrentDeckCount)
			{
				DeckInfo currentDeckInfo = Root.Instance.UserInfo.GetCurrentDeckInfo(deckNumber);
				line.go[i].SetActive(true);
				line.go[i].name = "Deck" + deckNumber;
				for (int j = 0; j < 5; j++)
				{
					GameObject frame = GetControlGameObject("CharacterFrame" + j, line.go[i]);
					CharInfo charInfo = currentDeckInfo.GetCharInfo(j);
					UIManagerHelper.SetCharacterFrameLow(frame, charInfo, true, j == 0, false);
				}
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}

	private void BuildDeckList()
	{
		// One entry per available deck, with OnRefreshDeckItem and OnRepositionDeckList passed as
		// callbacks.
		GetControlComponent<XSUIDraggablePanelInventory>("List", base.gameObject).BuildInventory(Root.Instance.UserInfo.MaxCurrentDeckCount, OnRefreshDeckItem, base.gameObject, OnRepositionDeckList);
	}

	private void OnRepositionDeckList()
	{
		// Scrolls by one unit per deck of difference between the accepted index and deckIdx, e.g.
		// DeckIndex 3 and deckIdx 1 scrolls by -2; deckIdx then catches up.
		base.StartCoroutine(UIManagerHelper.ScrollDragPanel(panelDeck.gameObject, -1f * (float)(Root.Instance.UserInfo.DeckIndex - deckIdx), 0f, 0f, null));
		deckIdx = Root.Instance.UserInfo.DeckIndex;
	}

	private void UpdateLobbyDeckList(int idx)
	{
		DeckInfo currentDeckInfo = Root.Instance.UserInfo.GetCurrentDeckInfo(idx);
		if (currentDeckInfo != null)
		{
			// The slot string is five comma-separated character keys, with 0 for an empty slot,
			// e.g. "12,0,7,0,0".
			string slots = string.Empty;
			for (int i = 0; i < 5; i++)
			{
				CharInfo charInfo = currentDeckInfo.GetCharInfo(i);
				if (i != 0)
				{
					slots += ",";
				}
				slots += ((charInfo != null) ? charInfo.Key.ToString() : "0");
			}
			NetworkManager.Instance.Call(OnNetworkCallback_UpdateDeckSlot, "DeckService.updateDeckSlot", currentDeckInfo.Key, slots);
		}
	}

	private void OnNetworkCallback_UpdateDeckSlot(Hashtable result)
	{
		string resultText = (string)result["result"];
		if (resultText.Equals("ok"))
		{
			// The accepted index follows deckIdx only after an ok reply; other menus are then told
			// to refresh through OnRefreshArenaDeckList.
			Root.Instance.UserInfo.DeckIndex = deckIdx;
			Messenger.Broadcast("OnRefreshArenaDeckList", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	private void OnClickFormationPrevious(GameObject go)
	{
		// Ignored while a scroll runs or at the first deck; deckIdx moves first, and OnFinished
		// sends the change once the 0.25 scroll ends.
		if (!isDraging && deckIdx - 1 >= 0)
		{
			deckIdx--;
			isDraging = true;
			StartCoroutine(UIManagerHelper.ScrollDragPanel(panelDeck.gameObject, 1f, 0f, 0.25f, OnFinished));
		}
	}

	private void OnClickFormationNext(GameObject go)
	{
		// Mirrors the previous button, bounded by MaxCurrentDeckCount and scrolling the other way.
		if (!isDraging && deckIdx + 1 < Root.Instance.UserInfo.MaxCurrentDeckCount)
		{
			deckIdx++;
			isDraging = true;
			StartCoroutine(UIManagerHelper.ScrollDragPanel(panelDeck.gameObject, -1f, 0f, 0.25f, OnFinished));
		}
	}

	/// <summary>
	/// Takes the index a drag ended on; out-of-range indices are ignored, and a changed deck is
	/// sent to the server at once.
	/// </summary>
	private void OnFinishedDragDeck(int idx)
	{
		if (idx >= 0 && idx < Root.Instance.UserInfo.MaxCurrentDeckCount)
		{
			deckIdx = idx;
			if (Root.Instance.UserInfo.DeckIndex != deckIdx)
			{
				UpdateLobbyDeckList(deckIdx);
			}
		}
	}

	private void OnFinished()
	{
		if (Root.Instance.UserInfo.DeckIndex != deckIdx)
		{
			UpdateLobbyDeckList(deckIdx);
		}
		isDraging = false;
	}

	private void OnLongTapCharacterFrame(GameObject go)
	{
		// Frames are named CharacterFrame0 to CharacterFrame4, so the suffix is the slot index in
		// the current deck.
		int index = int.Parse(go.name.Replace("CharacterFrame", string.Empty));
		CharInfo charInfo = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfo(index);
		if (charInfo != null)
		{
			Messenger<CharInfo, bool>.Broadcast("OnShowCharacterDetailInfo", charInfo, true);
		}
	}

	private void OnReleaseLongTapCharacterFrame(GameObject go)
	{
		Messenger.Broadcast("OnHideLongTapEffect", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnPressCharacterFrame(GameObject go)
	{
		// The effect shows only once the touch has become a long tap; both release handlers hide
		// it.
		if (UICamera.currentTouch.longTapStarted)
		{
			Messenger<GameObject>.Broadcast("OnShowLongTapEffect", go, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	private void OnReleaseCharacterFrame(GameObject go)
	{
		Messenger.Broadcast("OnHideLongTapEffect", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void OnClickSelectRegion(GameObject go)
	{
		Debug.Log("OnClickSelectRegion() " + go.name);
		// A full character inventory blocks region selection with an alert instead of playing the
		// onEarth tween.
		if (!Root.Instance.UserInfo.isEnoughCharacterInventory())
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CHARACTER_SLOT_IS_FULL", "CONFIRM", null, string.Empty);
			return;
		}
		GetControlComponent<UIButtonTween>("onEarth", base.gameObject).Play(true);
	}

	private void OnCloseSelectRegion(UITweener tw)
	{
		if (null != background)
		{
			UITweener[] tweeners = background.GetComponentsInChildren<UITweener>();
			foreach (UITweener tweener in tweeners)
			{
				// Sets each tweened background sliced sprite fully transparent when the region
				// view closes.
				tweener.GetComponent<UISlicedSprite>().alpha = 0f;
			}
		}
	}

	private void OnClickChat(GameObject go)
	{
		Messenger.Broadcast("OnShowChatting", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
