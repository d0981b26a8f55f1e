/*
 * Lets the user page through their decks for the arena and picks the shown deck as the selected
 * one on the server. BuildDeckList fills a scrolling inventory with one deck per item, each
 * showing five character frames. After layout, OnRepositionDeckList scrolls straight to the stored
 * deck index. Paging and dragging then go through ChangeDeckIndex, which updates the labels and
 * sends DeckService.updateSelectedDeckKey. The reply stores the index and sends the request again
 * if the shown deck changed while it was pending.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UI based deck formation
/// </summary>
public class UIArenaFormation : UIManager {
	
	/// <summary>
	/// Inventory Controller
	/// </summary>
	public XSUIDraggablePanelInventory deckList;
	public UILabel labelFormationCount;
	public UILabel labelDeckPower;
	
	/// <summary>
	/// The deck index now on screen, or -1 for a moment during repositioning so that the next
	/// ChangeDeckIndex always runs.
	/// </summary>
	int savedDeckIdx;
	bool isScrollDraging = false;
	
    /// <summary>
    /// Initializes
    /// </summary>
	void OnEnable()
    {
		BuildDeckList();
		Messenger.AddListener("OnRefreshArenaDeckList",OnRefreshArenaDeckList);
    }
	void OnDisable()
	{
		Messenger.RemoveListener("OnRefreshArenaDeckList",OnRefreshArenaDeckList);
		// Coroutines stop on disable, so OnEndScrollDrag will not run for an unfinished scroll.
		isScrollDraging = false;
	}
	void OnRefreshArenaDeckList()
	{
		BuildDeckList();
	}
	void BuildDeckList()
	{
		deckList.BuildInventory(Root.Instance.UserInfo.MaxCurrentDeckCount, OnRefreshDeckItem, gameObject, OnRepositionDeckList, null, 0);
	}

	void InitializeAtLoad(UICharacterFrameMid frame,GameObject go)
	{}
	
	void OnRefreshDeckItem(XSUIDraggablePanelInventory.Line line)
	{
		UICharacterFrameMid uiCharFrame;
		CharInfo curCharInfo;
		DeckInfo curDeckInfo;
		
		for (int i = 0; i < line.go.Length; i++)
        {
			int idx = line.idx * line.go.Length + i;
            if (idx < Root.Instance.UserInfo.MaxCurrentDeckCount)
            {
				curDeckInfo = Root.Instance.UserInfo.GetCurrentDeckInfo(idx);
				
                line.go[i].SetActive(true);
				line.go[i].name = "Deck" + idx;
				// Each deck item holds five frames, CharacterFrameMid0 to CharacterFrameMid4;
				// empty slots are reset.
				for(int j=0;j<5;j++)
				{
					curCharInfo = curDeckInfo.GetCharInfo(j);
					uiCharFrame = GetControlComponent<UICharacterFrameMid>("CharacterFrameMid"+j,line.go[i]);
					if(uiCharFrame!=null)
					{
						uiCharFrame.callback = InitializeAtLoad;
						if(curCharInfo != null)
						{
							uiCharFrame.SetPlayerCharacterKey((int)curCharInfo.ID,(int)curCharInfo.Key,curCharInfo.Level,curCharInfo.LvEnchant,curCharInfo.ultimate);
						}
						else
						{
							uiCharFrame.Reset();
						}
					}
				}
            }
            else
            {
                line.go[i].name = "item";
                line.go[i].SetActive(false);
            }
        }
	}
	
	void OnRepositionDeckList()
	{
		// Jumps at once (duration 0) by the page difference: from deck 0 to stored deck 2, the
		// panel moves by -2.
		StartCoroutine(UIManagerHelper.ScrollDragPanel(deckList.gameObject, -1f * (Root.Instance.UserInfo.DeckIndex - savedDeckIdx),
		                                               0f, 0f, null));
		savedDeckIdx = -1;
		ChangeDeckIndex(Root.Instance.UserInfo.DeckIndex);
	}
	
	void ChangeDeckIndex(int index)
	{
		if (savedDeckIdx != index)
        {
            savedDeckIdx = index;
            labelFormationCount.text = string.Format(Localization.Localize("UI_LABEL_FORMATION_VALUE"), (savedDeckIdx + 1), Root.Instance.UserInfo.MaxDeckCount);
			labelDeckPower.text = Root.Instance.UserInfo.GetCurrentDeckInfo(savedDeckIdx).GetAttackPower().ToString();
			
			// The server is called only when the shown deck differs from the stored selection.
			if (Root.Instance.UserInfo.DeckIndex != savedDeckIdx)
			{
				DeckInfo info = Root.Instance.UserInfo.GetCurrentDeckInfo(savedDeckIdx);
				NetworkManager.Instance.Call(OnNetworkCallback_UpdateSelectedDeckKey, "DeckService.updateSelectedDeckKey",
				                             info.Key);
			}
        }
	}
	
	void OnNetworkCallback_UpdateSelectedDeckKey(Hashtable result)
	{
		Debug.Log("OnNetworkCallback_UpdateSelectedDeckKey() : " + result["deckKey"]);
		uint deckKey = (uint)((long)result["deckKey"]);
		
		// Stores the deck the server reports as selected.
		for (int i = 0; i < Root.Instance.UserInfo.MaxCurrentDeckCount; i++)
		{
			if (Root.Instance.UserInfo.GetCurrentDeckInfo(i).Key == deckKey)
			{
				Root.Instance.UserInfo.DeckIndex = i;
				break;
			}
		}
		// If the shown deck changed before the reply, tell the server again.
		if (savedDeckIdx >= 0 && Root.Instance.UserInfo.DeckIndex != savedDeckIdx)
		{
			DeckInfo info = Root.Instance.UserInfo.GetCurrentDeckInfo(savedDeckIdx);
			NetworkManager.Instance.Call(OnNetworkCallback_UpdateSelectedDeckKey, "DeckService.updateSelectedDeckKey",
			                             info.Key);
		}
	}
	
	void OnFinishedDragDeck(int index)
	{
		if (index >= 0 && index < Root.Instance.UserInfo.MaxCurrentDeckCount)
        {
			ChangeDeckIndex(index);
        }
	}
	
	
	void OnEndScrollDrag()
	{
        isScrollDraging = false;
	}
	
	void OnClickNext(GameObject go)
    {
		// The flag blocks paging until the 0.25 second scroll finishes and OnEndScrollDrag clears
		// it. Next scrolls by -1 and Prev by +1, each stopping at the ends of the list.
		if (isScrollDraging)
			return;
		
		UserInfo userInfo = Root.Instance.UserInfo;
		if (savedDeckIdx >= userInfo.MaxCurrentDeckCount - 1)
            return;
		
		ChangeDeckIndex(savedDeckIdx + 1);
        isScrollDraging = true;
		StartCoroutine(UIManagerHelper.ScrollDragPanel(deckList.gameObject, -1f,
		                                               0f, 0.25f, OnEndScrollDrag));
    }
	void OnClickPrev(GameObject go)
    {
		if (isScrollDraging)
			return;
		
		UserInfo userInfo = Root.Instance.UserInfo;
		if (savedDeckIdx <= 0)
            return;
		
		ChangeDeckIndex(savedDeckIdx - 1);
        isScrollDraging = true;
		StartCoroutine(UIManagerHelper.ScrollDragPanel(deckList.gameObject, 1f,
		                                               0f, 0.25f, OnEndScrollDrag));
    }

	void OnClickFormation(GameObject go)
	{
		UIUnit unit = UIWindowManager.Instance.GetUIWindowComponent<UIUnit>("Unit");
		unit.gameObject.SetActive(true);
	}
}
