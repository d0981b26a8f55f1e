/*
 * Draws one day of the attendance sheet. RefreshRewardItem picks a state name from the reward type
 * and activates that child of rewardState, then clones the object it returns under this item,
 * replacing the previous clone. It fills the clone according to the reward type, then sets the
 * reward label and a stamp by comparing the day with the attendance count. AttendanceItemInfo is
 * the per-day data UIAttendance builds and passes in.
 */
using UnityEngine;

/// <summary>
/// Class : UIAttendanceItem
/// Desc : 출석 보상 아이템을 관리
/// </summary>
public class UIAttendanceItem : UIManager
{
    #region Field and Property
    // field set
    public XSUIState rewardState;
	
	/// <summary>
	/// Optional; when null, no stamp is set.
	/// </summary>
	public XSUIState stampState;

	// Reward object cloned by the last refresh.
	private GameObject rewardClone;

	public class AttendanceItemInfo 
	{
		public AttendanceItemInfo(int _day, EGoodsType _type, string _value,string _name)
		{ 
			day = _day; rewardType = _type; rewardValue = _value; name = _name;
		}
		public int day {get;set;}
		public EGoodsType rewardType { get; set; }
		public string rewardValue { get; set; }
		public string name { get; set; }
	}

	// label
	public UILabel labelDay;

	public UILabel labelReward;
	
	#endregion

	#region Public Method - refresh
	public void RefreshRewardItem(AttendanceItemInfo info, int attendanceCount)
	{
			labelDay.text = info.day.ToString();

			// By default the state name is the enum name, e.g. Gold gives "Gold"; CharacterGacha
			// keeps that default.
			string stateName = info.rewardType.ToString();
			// 아이템 타입별 (특정한 정보가 필요한 타입별 출력)
			switch (info.rewardType)
			{
				// 카드
				case EGoodsType.Character: stateName = "Character"; break;
				case EGoodsType.CharacterGacha: break;
					
				// 장구, 재료
				case EGoodsType.Equipment:
				case EGoodsType.Material: stateName = "Item"; break;
				case EGoodsType.EquipmentGacha:
				case EGoodsType.MaterialGacha:
				case EGoodsType.ItemGacha: stateName = "EquipmentGacha"; break;

				case EGoodsType.Package:	{
						DataPackage data;
						// For a package, rewardValue is the package id and only the package's
						// first reward type is examined; a SelectCharacter package gets a state
						// name with the package's first enum id appended.
						DataPackage.GetDicDataPackage().TryGetValue(uint.Parse(info.rewardValue), out data);
						EGoodsType type = (EGoodsType)data.GetREWARD_TYPE(0);
						if(type == EGoodsType.SelectCharacter)
						{
							stateName = "SelectCharacter"+DataPackage.GetEnumIDByID(uint.Parse(info.rewardValue))[0];	    
							Debug.LogError("name :" + stateName);
						}
						else
						{
							labelReward.text = Localization.instance.Get("UI_LABEL_ITEM") + "\n" + Localization.instance.Get("UI_LABEL_GACHA");
						}
                  }
					break;
			}

			// The previous clone is destroyed first so repeated refreshes of a reused slot do not
			// stack copies.
			if (rewardClone != null)
			{
				Destroy(rewardClone);
				rewardClone = null;
			}
			// When no object is returned, no clone is made and only the labels and stamp are
			// updated.
			GameObject gameObjectReward = rewardState.SetActive(stateName);
			if (gameObjectReward != null)
			{
				// A new clone is made on every refresh; the previous one is removed above.
				GameObject go = (GameObject)Instantiate(gameObjectReward, new Vector3(0f, 0f, 0f), Quaternion.identity);
				rewardClone = go;
				go.SetActive(true);
				// Removes the "(Clone)" suffix Unity adds to instantiated objects.
				go.name = go.name.Replace("(Clone)", string.Empty);
				// Parented under this item with unit scale, zero position and this item's layer.
				go.transform.parent = gameObject.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				NGUITools.SetLayer(go, gameObject.layer);

				// 아이템 타입별 (특정한 정보가 필요한 타입별 출력)
				switch (info.rewardType)
				{
					// 카드
					case EGoodsType.Character:	
						{
							DataActor dataActor;
							DataActor.GetDicDataActor().TryGetValue(uint.Parse(info.rewardValue), out dataActor);
                            UICharacterFrameLow characterFrame = GetControlComponent<UICharacterFrameLow>("CharacterFrameLow", go);
                            // Shows the character whose id is rewardValue at level 1.
                            characterFrame.Setup(uint.Parse(info.rewardValue), 1, 0, 0, null, false);
						}
						break;
						
					// 장구	
					case EGoodsType.Equipment:	
						{
							DataEquipment dataEquipment;
							DataEquipment.GetDicDataEquipment().TryGetValue(uint.Parse(info.rewardValue), out dataEquipment);
							UIItemFrame itemFrame = GetControlComponent<UIItemFrame>("ItemFrame", go);
							itemFrame.Setup(dataEquipment, 0, UIItemFrame.EStateCurrent.Normal, false);
						}
						break;

					// 재료	
					case EGoodsType.Material:	
						{
						    // A material value holds an id and a count separated by a comma, e.g.
						    // "123,5" gives id 123 and count 5.
						    string[] reward = info.rewardValue.Split(',');
							DataMaterial dataMaterial;
							DataMaterial.GetDicDataMaterial().TryGetValue(uint.Parse(reward[0]), out dataMaterial);
							UIItemFrame itemFrame = GetControlComponent<UIItemFrame>("ItemFrame", go);
							itemFrame.Setup(dataMaterial, int.Parse(reward[1]), UIItemFrame.EStateCurrent.Normal, false);
						}
						break;
				}
			}

			labelReward.text = info.name;

            // 출석 스탬프 설정
            if (stampState != null)
            {
                // With a count of 5, day 3 gets PastDay, day 5 ToDay and day 7 NextDay.
                if (info.day < attendanceCount)
                {
                    stampState.SetActive("PastDay");
                }
                else if (info.day == attendanceCount)
                {
                    stampState.SetActive("ToDay");
                }
                else
                {
                    stampState.SetActive("NextDay");
                }
            }
	}
	#endregion
}
