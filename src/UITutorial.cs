using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial over the screens ("[UI] Tutorial"): it moves on one point each time a screen
/// reports a step done (OnMoveNextStepDelay), and tells the screens what the tutorial allows.
/// </summary>
public class UITutorial : UIManager
{
	public int currentPointIndex;
	// Whether the tutorial's dungeon is played with an ally.
	public bool isUseAlly = true;
	// The shop's Package tab, closed until the tutorial ends: no package is offered meanwhile.
	GameObject closedShopTab;

	/// <summary>
	/// The boot camp follows the tutorial.
	/// </summary>
	public bool isCompleteExtensionTutorial
	{
		get { return Root.Instance.UserInfo == null || Root.Instance.UserInfo.isCompletedBootCamp; }
	}

	/// <summary>
	/// The allies offered during the tutorial: the ones the game lends.
	/// </summary>
	public List<KeyValuePair<uint, AllyInfo>> tutorialAllyList
	{
		get { return new List<KeyValuePair<uint, AllyInfo>>(ExosAlly.ExosAllies); }
	}

	void OnEnable()
	{
		Messenger<float, string>.AddListener("OnMoveNextStepDelay", OnMoveNextStepDelay);
		Messenger.AddListener("OnCompleteTutorial", OnCompleteTutorial);
	}

	void OnDisable()
	{
		Messenger<float, string>.RemoveListener("OnMoveNextStepDelay", OnMoveNextStepDelay);
		Messenger.RemoveListener("OnCompleteTutorial", OnCompleteTutorial);
	}

	void OnCompleteTutorial()
	{
		if (closedShopTab != null)
		{
			closedShopTab.SetActive(true);
		}
	}

	void OnMoveNextStepDelay(float delay, string step)
	{
		Invoke("MoveNextStep", delay);
	}

	void MoveNextStep()
	{
		++currentPointIndex;
	}

	/// <summary>
	/// The shop list stays at its first line, where the tutorial's summons are, and the shop keeps
	/// to the tabs the tutorial allows.
	/// </summary>
	public void RestrictShopList(XSUIDraggablePanelInventory panel, int count)
	{
		if (count > 0)
		{
			panel.ResetPosition_V2(0);
		}
		closedShopTab = NGUITools.FindInParents<UIShop>(panel.gameObject).tabs[(int)UIShop.Tab.Package].checkbox.gameObject;
		closedShopTab.SetActive(false);
	}

	/// <summary>
	/// She is the first hero of the player's nation, whom the tutorial is about, in any form.
	/// </summary>
	public static bool isShe(uint actorId)
	{
		DataActor actor = DataActor.GetByID(actorId);
		DataActor root = (actor != null) ? actor.GetROOT_CHARACTER() : null;
		return root != null && root.GetID() == GameHelper.GetDefaultCharacterIDByNation(Root.Instance.UserInfo.SelectedNation, 0);
	}
}
