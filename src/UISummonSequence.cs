/*
 * Shows the results of a summon (gacha): a single character appears as a 3D actor under
 * characterPosition with a grade-based summon animation and an idle sound, and a single item fills
 * the UIItemFrame inside gachaItem. The list overloads store the list and the fixed flag in fields
 * and start CharacterSequence or ItemSequence by name. Each sequence waits one frame, then either
 * hands a lone result to the single overload or builds one list entry per result and shows
 * `complete`. Facebook share data (FBType, FBData, FBTemp) is filled during these steps and read
 * by OnClickFB. While the tutorial is unfinished, enabling and disabling broadcast tutorial step
 * messages.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UISummonSequence : UIManager {

	/// <summary>
	/// Template object; each single character summon instantiates a copy and passes it to
	/// FactoryHelper.CreateUICharacter.
	/// </summary>
	public GameObject gachaActor;
	public GameObject characterPosition;
	public GameObject gachaItem;
	public XSUIList characterList;
	public XSUIList itemList;
	public GameObject complete;
	public GameObject btnFB;

	/// <summary>
	/// Character ID shared after a single summon; multi summons put their IDs in FBTemp instead.
	/// </summary>
	private uint FBData;
	private FB_ShareType FBType;
	private List<CharInfo> characterInfoList;
	private List<InvenItem> itemInfoList;
	/// <summary>
	/// When true, even a one-entry list is shown as a list rather than as the single-summon
	/// presentation.
	/// </summary>
	private bool isFixedSequence = false;

	private List<uint> FBTemp = new List<uint>();

	void OnEnable() {
		// The sequences only add entries, so clearing here keeps results from an earlier summon
		// out of the next one.
		characterList.ClearItems();
		itemList.ClearItems();
		if(Root.Instance.UserInfo != null)
		{
			if(Root.Instance.UserInfo.isCompleteTutorial == false)
			{
				Messenger<float, string>.Broadcast("OnMoveNextStepDelay", 0.0f, "ShowSequence" , MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}		
	}

	void OnDisable() {
		// These are stopped by name, which works because the list Summon overloads start them with
		// string names.
		StopCoroutine("CharacterSequence");
		StopCoroutine("ItemSequence");

		Transform effNameTag = gachaItem.transform.FindChild("Eff_NameTagUI");
		if(effNameTag != null) effNameTag.gameObject.SetActive(false);

		// Removes the actor from the last single summon so the next one starts with an empty
		// characterPosition.
		GameObjectHelper.DestroyAllChild(characterPosition);

		complete.SetActive(false);
		if(Root.Instance.UserInfo != null)
		{
			if(Root.Instance.UserInfo.isCompleteTutorial == false)
			{
				Messenger<float, string>.Broadcast("OnMoveNextStepDelay", 0.0f, "CompleteSequence" , MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}	
	}
		
	public void Summon(CharInfo info) {

		UISquare uiSquare = Root.Instance.GetUIManager("Square") as UISquare;

		GameObject obj = FactoryHelper.CreateUICharacter(info.ID, characterPosition, Instantiate(gachaActor) as GameObject, "LobbyUI");
		Transform tr = obj.transform.FindChild("Resize");
		// If the actor has no "Resize" child, the effect follow target, name tag, grade sprite and
		// prefab lookup are all skipped.
		if (tr != null) {
			GameObjectHelper.ChangeLayersRecursively(tr.gameObject, "LobbyActor");
		}
		DataActor dataActor = DataActor.GetByID(info.ID);
		obj.name = info.Key.ToString();
		obj.SetActive(true);
		LobbyActor lobbyActor = obj.GetComponent<LobbyActor>();
		lobbyActor.characterID = info.ID;
		lobbyActor.cachedTransform.localPosition = Vector3.zero;
		lobbyActor.cachedTransform.localScale = Vector3.one;

		if(lobbyActor.anim == null)
		{
			lobbyActor.Init();
		}
		lobbyActor.anim.Init(false);
		lobbyActor.state = LobbyActor.Action.None;

		if (tr != null) {
			Transform effPosTrans = tr.FindChild("EffPosition");
			if (effPosTrans != null) {
				effPosTrans.GetComponent<FollowTransform>().target = lobbyActor.anim.transform;
			}

			Transform effNameTag = tr.FindChild("Eff_NameTagUI");
			if(effNameTag != null)
			{
				effNameTag.FindChild("labelCharactername").GetComponent<UILabel>().text = dataActor.GetNAME();
				Transform gradeMark = effNameTag.FindChild("ReSizeimgGrade");
				if(gradeMark != null) {
					// The sprite name is "GradeMark" followed by the EGrade enum name for the
					// grade.
					gradeMark.FindChild("imgGrade").GetComponent<UISprite>().spriteName = "GradeMark"+(EGrade)(int)dataActor.GetGRADE();
				}
			}

			// The prefab child is found under Resize by the prefab name from the actor data and
			// then centred.
			lobbyActor.prefab = tr.FindChild(dataActor.GetPREFAB_NAME());
			lobbyActor.prefab.localPosition = Vector3.zero;
		}
		GameObjectHelper.ChangeLayersRecursively(lobbyActor.gameObject, "LobbyUI"); // 여기에서 해줘야 함
		lobbyActor.cachedTransform.localScale = Vector3.one;
		
		LobbyActor.Action action = LobbyActor.Action.None;
		// Grade picks the animation: grade 5 gives Summon03, grade 2 gives Summon02, and grades 0
		// or 1 give Summon01.
		if ((int)info.GetGrade() >= 3) {
			action = LobbyActor.Action.Summon03;
		} else if ((int)info.GetGrade() >= 2) {
			action = LobbyActor.Action.Summon02;
		} else {
			action = LobbyActor.Action.Summon01;
		}
		lobbyActor.PlayState(action);

		// FB
		if(GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin)
		{
			FBType = FB_ShareType.Summon1;
			FBData = dataActor.GetID();
			// The share button appears only for Facebook logins and characters of grade 5 or
			// higher.
			btnFB.SetActive((5 <= dataActor.GetGRADE()));
		}
		else
		{
			btnFB.SetActive(false);
		}

		StartCoroutine( GameHelper.PlayCharacterSound(this.gameObject, ECharacterSoundType.Idle, dataActor, string.Empty) );
	}

	public void Summon(InvenItem info) {

		UIItemFrame[] item = gachaItem.GetComponentsInChildren<UIItemFrame>(true);
		if(item.Length > 0) {
			info.SetUI(item[0]);
			Transform effNameTag = gachaItem.transform.FindChild("Eff_NameTagUI");
			if(effNameTag != null) {
				effNameTag.FindChild("labelItemName").GetComponent<UILabel>().text = info.GetNAME();
				// The name tag text is filled but the tag is left hidden; OnDisable also hides it.
				effNameTag.gameObject.SetActive(false);
			}
			Transform trigger = gachaItem.transform.FindChild("Trigger");
			if(trigger != null) {
				Transform summon = trigger.FindChild("Summon");
				if(summon != null) summon.gameObject.SetActive(true);
			}
			
		}

		btnFB.SetActive(false);
	}

	IEnumerator CharacterSequence()
	{
		yield return null;

		// A lone unfixed result takes the single path and returns early, so `complete` is not
		// activated there.
		if(characterInfoList.Count == 1 && isFixedSequence == false)
		{
			Summon( characterInfoList[0] );
			yield break;
		}

		{
			// FBTemp is rebuilt from scratch and collects the IDs of every grade 5+ character in
			// the list; bFB records whether any was found.
			FBType = FB_ShareType.Summon10;
			
			bool bFB = false;
			FBTemp.Clear();
			for (int i = 0; i < characterInfoList.Count; ++i)
			{
				if (5 <= characterInfoList[i].CharacterData.GetGRADE())
				{
					bFB = true;
					FBTemp.Add(characterInfoList[i].CharacterData.GetID());
				}
				
				// Entries are keyed by their index in the result list.
				GameObject obj = characterList.AddItem(i.ToString(), this.gameObject);
				UICharacterFrameLow[] frame = obj.GetComponentsInChildren<UICharacterFrameLow>(true);
				if (frame.Length > 0) {

					UIManagerHelper.SetCharacterFrameLow(frame[0].gameObject, characterInfoList[i], true, false, false);

					XSUIState[] gradestate = frame[0].GetComponentsInChildren<XSUIState>(true);
					for(int h = 0; h < gradestate.Length; ++h)
					{
						if(gradestate[h].name == "GradeState")
						{
							// Only the first state object named "GradeState" is set: grade 3 shows
							// "Low", grade 4 and up show "High".
							gradestate[h].SetActive (characterInfoList[i].CharacterData.GetGRADE() < 4 ?"Low":"High");
							break;
						}
					}
				}
			}

			if(GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin)
			{
				btnFB.SetActive(bFB);
			}
			else
			{
				btnFB.SetActive(false);
			}

			// Flags the list to lay out its new entries.
			characterList.repositionOnLateUpdate = true;
		}

		yield return null;
		// `complete` appears one frame after the entries are added.
		complete.SetActive(true);
		yield return null;
	}
		
	public void Summon(List<CharInfo> list, bool isFixedGacha) {
		// The list is kept by reference and read a frame later inside the coroutine.
		characterInfoList = list;
		isFixedSequence = isFixedGacha;
		StartCoroutine("CharacterSequence");
	}

	IEnumerator ItemSequence()
	{
		yield return null;

		if(itemInfoList.Count == 1 && isFixedSequence == false)
		{
			Summon( itemInfoList[0] );
			yield break;
		}

		{
			for (int i = 0; i < itemInfoList.Count; ++i)
			{
				
				GameObject obj = itemList.AddItem(i.ToString(), this.gameObject);
				UIItemFrame[] frame = obj.GetComponentsInChildren<UIItemFrame>(true);

				if (frame.Length > 0)
				{

					itemInfoList[i].SetUI(frame[0]);

					XSUIState[] gradestate = frame[0].GetComponentsInChildren<XSUIState>(true);
					for(int h = 0; h < gradestate.Length; ++h)
					{
						if(gradestate[h].name == "GradeState")
						{
							gradestate[h].SetActive (itemInfoList[i].GetGRADE() < 4 ?"Low":"High");
							break;
						}
					}
				}
			}
			
			// Item results never offer a share button.
			btnFB.SetActive(false);
			itemList.repositionOnLateUpdate = true;
		}

		yield return null;
		complete.SetActive(true);
		yield return null;
	}

	public void Summon(List<InvenItem> list, bool isFixedGacha) {

		itemInfoList = list;
		isFixedSequence = isFixedGacha;
		StartCoroutine("ItemSequence");
	}

	protected void OnClickFB (GameObject go) {
		// Sends whatever FBType, FBData and FBTemp were last set by a summon.
		GFSDKManager.Instance.ShareLinkToFB (FBType, FBData, FBTemp);
	}

	// Update is called once per frame
	void Update () {
	}
}
