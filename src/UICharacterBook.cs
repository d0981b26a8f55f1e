/*
 * ChangeBookTab refills actors from every in-use actor entry, sorts them by ID, counts the ones
 * the player owns and sizes the draggable panel to the total. The panel then calls
 * OnRefreshBookItem for each line it shows, and that method reads actors by index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The collection book window: every hero (ROLE 1) by id, the ones the player never owned shown
/// grey, and how many of them the player has collected.
/// </summary>
public class UICharacterBook : UIManager
{
	public enum Book
	{
		Character,
	}

	public XSUIDraggablePanelInventory bookList;
	public UILabel labelCount;

	List<DataActor> actors = new List<DataActor>();

	public void ChangeBookTab(Book book, bool resetPosition)
	{
		actors.Clear();
		int collected = 0;
		foreach (DataActor actor in DataActor.GetDicDataActor().Values)
		{
			if (actor.GetSTATE() == (uint)EDataState.Using && actor.GetROLE() == 1)
			{
				actors.Add(actor);
				if (Root.Instance.UserInfo.IsExistCharacter(actor, true))
				{
					++collected;
				}
			}
		}
		// Sorting by ID keeps each slot index pointing at the same actor across rebuilds.
		actors.Sort((l, r) => l.GetID().CompareTo(r.GetID()));

		// For example, 12 owned of 40 heroes shows "12/40".
		labelCount.text = collected + "/" + actors.Count;
		bookList.BuildInventory(actors.Count, OnRefreshBookItem, gameObject);
		if (resetPosition)
		{
			bookList.ResetPosition_V2(0);
		}
	}

	void OnRefreshBookItem(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;
			line.go[i].SetActive(index < actors.Count);
			if (index < actors.Count)
			{
				line.go[i].name = actors[index].GetID().ToString();
				UICharacterFrameLow frame = line.go[i].GetComponentInChildren<UICharacterFrameLow>(true);
				frame.isBookUI = true;
				frame.Setup(actors[index].GetID(), actors[index].GetMAX_LEVEL(), 0, 0, null, true);
			}
		}
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
