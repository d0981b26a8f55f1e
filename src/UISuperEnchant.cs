/*
 * Screen for super-enchanting a character: sacrificing a material character opens an equipment
 * slot on a target character. The target is read from uiUnit when SELECT_MATERIAL runs, and the
 * material arrives through the "OnSelectedInventoryCharacter" message; each change goes through
 * RefreshAll, which redraws both frames and the gold cost label. OnClickSuperEnchant checks the
 * material, the gold and the slot that the material's grade opens, then calls
 * "CharacterService.openEquipmentSlot". The callback applies the returned gold and slot data,
 * removes the material, plays the result popup and moves the state machine to RESULT_ENCHANT.
 * OnEnable subscribes and starts the machine in SELECT_MATERIAL; OnDisable unsubscribes and clears
 * both characters.
 */
using UnityEngine;
using System.Collections;

public class UISuperEnchant : FSM<UISuperEnchant.State>
{
	public enum State
	{
		SELECT_MATERIAL = 0,
		RESULT_ENCHANT,
		CLOSE,
	}

	public UIUnit uiUnit;
	public UILabel labelDoEnchant;
	public UILabel labelDesc1Value;
	public UILabel labelDesc2Value;
	public UICharacterFrameLow uiTargetCharacterFrame;
	public UICharacterFrameLow uiMaterialCharacterFrame;
	public UIResultPopup popupResult;
	public GameObject sequence;
	public XSUIState state;

	/// <summary>
	/// Set from uiUnit.SelectedCharacterInfo each time SELECT_MATERIAL is entered.
	/// </summary>
	private CharInfo targetCharacterInfo;
	public CharInfo materialCharacterInfo;

	/// <summary>
	/// Slot index opened by the last enchant request; -1 until a request is made, then passed to
	/// the result popup.
	/// </summary>
	protected int selectedSlotNo = -1;

	public override void Awake()
	{
		base.Awake();
	}
	
	void OnEnable()
	{
		Debug.Log("UIEnchant::OnEnable()");
		
		// Added here and removed in OnDisable, so each enable holds one subscription.
		Messenger<CharInfo>.AddListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
		
		// The state is set before StartFSM so the machine begins in SELECT_MATERIAL.
		ChangeState(State.SELECT_MATERIAL, false);
		StartFSM();
	}
	
	void OnDisable()
	{
		Debug.Log("UIEnchant::OnDisable()");
		
		Messenger<CharInfo>.RemoveListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		// Clearing both means the next enable reads the target again from uiUnit.
		ResetCharacterInfo();
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
		if (uiUnit != null) {
			uiUnit.ResetPosition();
		}
	}

	//////////////////////////////////////////////////////////////////////////
	// event handler

	void OnSelectedInventoryCharacter(CharInfo charInfo)
	{
		// 동일 캐릭터 선택은 반려
		if (targetCharacterInfo != null && targetCharacterInfo.Key == charInfo.Key) {
			// Choosing the target itself as material clears the material, and RefreshAll then
			// resets the material frame.
			charInfo = null;
		}

		materialCharacterInfo = charInfo;
		RefreshAll();
	}

	//////////////////////////////////////////////////////////////////////////

	public bool CanBeMaterial(CharInfo charInfo)
	{
		// Check selection
		if (Root.Instance.UserInfo.IsSettingDeck(charInfo)) {
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_MATERIAL_INDECK",
			                                             "CONFIRM", null, string.Empty);
			return false;
		}
		
		// Check compatible Target
		if (targetCharacterInfo != null) {
			// A material must share the target's root character, be grade 5 or higher and be no
			// higher than the target; a grade 7 material on a grade 6 target is rejected.
			if (targetCharacterInfo.CharacterData.GetROOT_CHARACTER().GetID() != charInfo.CharacterData.GetROOT_CHARACTER().GetID() ||
			    charInfo.CharacterData.GetGRADE() < 5 ||
			    charInfo.CharacterData.GetGRADE() > targetCharacterInfo.CharacterData.GetGRADE()) {
				MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_SUPERENCHANT_MATERIAL_NOTEQUALCHARACTER",
				                                             "CONFIRM", null, string.Empty);
				return false;
			}

			// Material grade picks the slot: grade 5 is slot 0, 6 is slot 1, and 7 or higher is
			// clamped to slot 2.
			int reqSlotNo = Mathf.Clamp((int)charInfo.CharacterData.GetGRADE()-5, 0, 2);
			if(targetCharacterInfo.IsOpenEquipmentSlot(reqSlotNo)) {

				string strError = Localization.instance.Get("MSG_ERROR_SUPERENCHANT_MATERIAL_ALREADY_OPEN");
				MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", strError, 
				                                             "CONFIRM", null, string.Empty);
				return false;
			}
		}
		
		return true;
	}

	protected void ResetCharacterInfo() {

		targetCharacterInfo = null;
		materialCharacterInfo = null;
	}

	protected int GetCostForEnchant()
	{
		// Without a target the cost is 0.
		if (targetCharacterInfo == null) {
			return 0;
		}

		// The price is looked up by the material's grade once one is chosen, otherwise by the
		// target's grade.
		int grade = 0;
		// 재료 캐릭터 등급으로 표시
		if (materialCharacterInfo == null) {
			grade = (int)targetCharacterInfo.CharacterData.GetGRADE();
		} else {
			grade = (int)materialCharacterInfo.CharacterData.GetGRADE();
		}
		// Prices come from server properties as a list indexed by grade, so grade 6 reads entry 6,
		// parsed from its string form.
		System.Collections.ArrayList arrPrices = NetworkManager.Instance.ServerProperty.GameExtraInfos<System.Collections.ArrayList>("prices", "openEquipmentSlotByGrade");
		return int.Parse(arrPrices[grade].ToString());
	}
	
	//////////////////////////////////////////////////////////////////////////

	IEnumerator OnState_SELECT_MATERIAL()
	{
		targetCharacterInfo = uiUnit.SelectedCharacterInfo;
		
		RefreshAll();
		
		state.SetActive("SelectMaterial");
		
		// Stays in this state until ChangeState is called.
		while(IsNotChangedState)
			yield return null;
	}
	
	IEnumerator OnState_SELECT_SLOT()
	{
		
		state.SetActive("SelectSlot");
		
		while(IsNotChangedState)
			yield return null;
	}
	
	IEnumerator OnState_RESULT_ENCHANT()
	{
		
		// The material is cleared after success, the updated target is handed back to uiUnit, and
		// UIUnit is switched to its result state.
		materialCharacterInfo = null;
		RefreshAll();
		uiUnit.SelectedCharacterInfo = targetCharacterInfo;
		
		Messenger<UIUnit.State>.Broadcast("OnChangeState", UIUnit.State.SUPERENCHANT_RESULT);
		
		while(IsNotChangedState)
			yield return null;
	}
	
	IEnumerator OnState_CLOSE()
	{
		
		Debug.Log("OnState_CLOSE ");
		
		// Deactivating runs OnDisable, which unsubscribes and clears both characters; the machine
		// ends a frame later.
		base.gameObject.SetActive(false);
		yield return null;
		
		EndFSM();
	}
	
	//////////////////////////////////////////////////////////////////////////
	
	void RefreshAll() {
		
		RefreshCharacterFrames();
		RefreshLabels();
	}

	void RefreshCharacterFrames() {
		
		if (targetCharacterInfo != null) {
		
			UIManagerHelper.SetCharacterFrameLow(
				uiTargetCharacterFrame.gameObject, 
				targetCharacterInfo, 
				true);
		}

		if (materialCharacterInfo != null) {
			UIManagerHelper.SetCharacterFrameLow(
				uiMaterialCharacterFrame.gameObject, 
				materialCharacterInfo, 
				true);
		} else {
			
			// With no material the material frame is cleared.
			uiMaterialCharacterFrame.Reset();
		}
	}
	
	void RefreshLabels() {

		int enchantRate = 0;
		int cost = GetCostForEnchant();
		// 결과 캐릭터와 재료 캐릭터 정보가 있을때만
		if (targetCharacterInfo != null && materialCharacterInfo != null) {
			if(materialCharacterInfo.CharacterData.GetCHARACTER_TYPE() != (uint)EVolumeType.SUB)
			{
				int targetGrade = (int)targetCharacterInfo.CharacterData.GetGRADE();
				int materialGrade = (int)materialCharacterInfo.CharacterData.GetGRADE();
				int diffGrade = targetGrade - materialGrade;
				if (diffGrade <= 0) {
					enchantRate = 100;
				} else {
					enchantRate = 100;
				}
			}
			else
			{							
				enchantRate = materialCharacterInfo.CharacterData.GetSTATIC_ENCHANT_RATE()/10; // 정적 비율로 반환
			}
		}
		
		
		// Only the cost reaches the screen, in labelDoEnchant.
		labelDoEnchant.text = cost.ToString();
	}
	
	//////////////////////////////////////////////////////////////////////////
	// UI Event

	// 초월하기
	void OnClickSuperEnchant(GameObject obj)
	{
		// A material must be chosen before enchanting.
		if (materialCharacterInfo == null) {
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_SELECT_MATERIAL",
			                                             "CONFIRM", null, string.Empty);
			return ;
		}

		// Gold is checked against the same cost shown in the label.
		if (Root.Instance.UserInfo.Gold < GetCostForEnchant()) {
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_NOTENOUGH_GOLD",
			                                             "CONFIRM", null, string.Empty);
			return;
		}

		// Repeats the slot rule from CanBeMaterial using the material's grade.
		int reqSlotNo = Mathf.Clamp((int)materialCharacterInfo.CharacterData.GetGRADE()-5, 0, 2);
		if(targetCharacterInfo.IsOpenEquipmentSlot(reqSlotNo)) {
			
			string strError = Localization.instance.Get("MSG_ERROR_SUPERENCHANT_MATERIAL_ALREADY_OPEN");
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", strError, 
			                                             "CONFIRM", null, string.Empty);
			return;
		}

		// A completion payload is attached to the next network call only when the check returns a
		// non-empty string, after removing duplicates.
		string strCompletions = CompletionHelper.checkCompletion (ECompletionType.UltimateEnchantCharacter, "0", 1);
		if(strCompletions != string.Empty)
		{
			strCompletions = CompletionHelper.Distinct(strCompletions);
			NetworkManager.Instance.AddPayload("checkCompletions", new object[] {strCompletions});
		}

		// Kept for the result popup; the same grade-to-slot mapping as above.
		selectedSlotNo = Mathf.Clamp((int)materialCharacterInfo.CharacterData.GetGRADE()-5, 0, 2);
		// The server receives the target and material keys; the reply goes to
		// OnNetworkCallback_OpenEquipmentSlot.
		NetworkManager.Instance.Call(OnNetworkCallback_OpenEquipmentSlot, "CharacterService.openEquipmentSlot", targetCharacterInfo.Key, materialCharacterInfo.Key);
	}

	// 뒤로
	void OnClickBack()
	{
		ChangeState(State.CLOSE, false);
	}

	//////////////////////////////////////////////////////////////////////////
	// 연출

	IEnumerator ProcessSuperEnchant() {

		// [연출]연성 성공
		sequence.SetActive(true);
		// The sequence object stays visible until the result popup coroutine finishes.
		yield return StartCoroutine(popupResult.SetResultPopup(3.5f, targetCharacterInfo.Key, UIResultPopup.EType.SuperEnchant, true, selectedSlotNo));
		sequence.SetActive(false);

		ChangeState(State.RESULT_ENCHANT, false);
	}

	//////////////////////////////////////////////////////////////////////////
	// Network Callback

	void OnNetworkCallback_OpenEquipmentSlot(System.Collections.Hashtable data)
	{
		// Server numbers arrive as long and are narrowed to int or uint.
		Root.Instance.UserInfo.Gold = (int)((long)data["gold"]);
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

		// The target's slot state is replaced with the server's string.
		targetCharacterInfo.OpenEquipmentSlot = (string)data["openEquipmentSlot"];

		// The consumed material is removed from the local character list.
		Root.Instance.UserInfo.RemoveCharInfoByKey((uint)((long)data["materialKey"]));

		// The result sequence runs only after the local state above is updated.
		StartCoroutine("ProcessSuperEnchant");
	}
}
