/*
 * Fills one row of the mail box list from a MailInfo record: a title with the sender, a reward
 * description, the age and remaining validity, a get or delete button and a background tint.
 * Reward icons are made by cloning templates that the XSUIState hands back by goods-type name,
 * then parenting the clones under gridItems. A Package reward is expanded into one icon per
 * package reward entry. RefreshMailItem stores the mail in currentMailInfo, which the press
 * handler later reads to map a pressed icon back to its goods; SimpleSetup reuses the same labels
 * and icon path without a mail.
 */
using UnityEngine;

public class UIMailBoxItem : MonoBehaviour
{
	/// <summary>
	/// Input for SimpleSetup: a ready-made title, a package whose rewards are shown as icons, and
	/// an arena title whose name is looked up as ARENA_ plus the enum name.
	/// </summary>
	public class SimpleInfo
	{
		public string title;

		public uint packageID;

		public EArenaTitle arenaTitleValue;
	}

	public XSUIState rewardState;

	public UILabel labelTitle;

	public UILabel labelDesc;

	public UILabel labelTime;

	public GameObject btnGet;

	public UILabel labelGet;

	public UISprite spriteBackground;

	public UIGrid gridItems;

	public GameObject guideArrow;

	/// <summary>
	/// Holds the last mail given to RefreshMailItem; OnPressShowSimpleInfo reads it to find which
	/// goods a pressed icon stands for, and SimpleSetup leaves it unchanged.
	/// </summary>
	private MailInfo currentMailInfo;

	/// <summary>
	/// Builds a one-line reward description. For currency-like types the text is the value plus the
	/// localized unit name, e.g. Gold with 500 gives "500 " followed by the MSG_GOLD text, and this
	/// is inserted into that type's *_COLOR format string. For Character, Equipment and Material,
	/// value is an ID looked up in the matching data table and the item name is inserted instead;
	/// the gacha and Package types ignore value. Any other type returns an empty string.
	/// </summary>
	public string GetMailDesc(EGoodsType type, int value)
	{
		string desc = string.Empty;
		switch (type)
		{
		case EGoodsType.Cash:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_CASH"));
			desc = string.Format(Localization.instance.Get("MSG_CASH_COLOR"), amount);
			break;
		}
		case EGoodsType.Gold:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_GOLD"));
			desc = string.Format(Localization.instance.Get("MSG_GOLD_COLOR"), amount);
			break;
		}
		case EGoodsType.SkullRing:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_SKULLRING"));
			desc = string.Format(Localization.instance.Get("MSG_SKULLRING_COLOR"), amount);
			break;
		}
		case EGoodsType.Trophy:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_TROPHY"));
			desc = string.Format(Localization.instance.Get("MSG_TROPHY_COLOR"), amount);
			break;
		}
		case EGoodsType.Silver:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_SILVER"));
			desc = string.Format(Localization.instance.Get("MSG_SILVER_COLOR"), amount);
			break;
		}
		case EGoodsType.Gem:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_GEM"));
			desc = string.Format(Localization.instance.Get("MSG_GEM_COLOR"), amount);
			break;
		}
		case EGoodsType.AllyPoint:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_ALLYPOINT"));
			desc = string.Format(Localization.instance.Get("MSG_ALLYPOINT_COLOR"), amount);
			break;
		}
		case EGoodsType.Stamina:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_STEMINA"));
			desc = string.Format(Localization.instance.Get("MSG_STAMINA_COLOR"), amount);
			break;
		}
		case EGoodsType.PStamina:
		{
			string amount = string.Format("{0} {1}", value, Localization.instance.Get("MSG_PSTEMINA"));
			desc = string.Format(Localization.instance.Get("MSG_PSTEMINA_COLOR"), amount);
			break;
		}
		case EGoodsType.Character:
		{
			DataActor actor;
			// The value is used as an actor ID here, cast to uint to match the table key.
			DataActor.GetDicDataActor().TryGetValue((uint)value, out actor);
			string itemName = actor.GetNAME();
			desc = string.Format(Localization.instance.Get("MSG_CHARACTER_COLOR"), itemName);
			break;
		}
		case EGoodsType.CharacterGacha:
		{
			string label = Localization.instance.Get("MSG_CHARACTER_GACHA");
			desc = string.Format(Localization.instance.Get("MSG_CHARACTER_GACHA_COLOR"), label);
			break;
		}
		case EGoodsType.Equipment:
		{
			DataEquipment equipment;
			DataEquipment.GetDicDataEquipment().TryGetValue((uint)value, out equipment);
			string itemName = equipment.GetNAME();
			desc = string.Format(Localization.instance.Get("MSG_EQUIPMENT_COLOR"), itemName);
			break;
		}
		case EGoodsType.EquipmentGacha:
		{
			string label = Localization.instance.Get("MSG_EQUIPMENT_GACHA");
			desc = string.Format(Localization.instance.Get("MSG_EQUIPMENT_GACHA_COLOR"), label);
			break;
		}
		case EGoodsType.Material:
		{
			DataMaterial material;
			DataMaterial.GetDicDataMaterial().TryGetValue((uint)value, out material);
			string itemName = material.GetNAME();
			desc = string.Format(Localization.instance.Get("MSG_MATERIAL_COLOR"), itemName);
			break;
		}
		case EGoodsType.MaterialGacha:
		{
			string label = Localization.instance.Get("MSG_MATERIAL_GACHA");
			desc = string.Format(Localization.instance.Get("MSG_MATERIAL_GACHA_COLOR"), label);
			break;
		}
		case EGoodsType.ItemGacha:
		{
			string label = Localization.instance.Get("MSG_ITEM_GACHA");
			desc = string.Format(Localization.instance.Get("MSG_ITEM_GACHA_COLOR"), label);
			break;
		}
		case EGoodsType.Package:
		{
			string label = Localization.instance.Get("MSG_PACKAGE");
			desc = string.Format(Localization.instance.Get("MSG_PACKAGE_COLOR"), label);
			break;
		}
		}
		return desc;
	}

	/// <summary>
	/// Refreshes every part of the row from one mail; a null mail leaves the row unchanged. The tab
	/// only decides the button caption: delete on the MailBox tab, get on any other tab.
	/// </summary>
	public void RefreshMailItem(UIMailBox.Tab state, MailInfo info)
	{
		if (info == null)
			return;

		currentMailInfo = info;
		if (rewardState != null)
		{
			// subType is read as the goods type and value and count as its ID or amount, so the
			// same fields drive both the icons here and the description text below.
			RefreshRewardItem(rewardState, (EGoodsType)info.subType, info.value, info.count);
		}

		string localizedTitle = DatabaseHelper.OnLocalization(Localization.instance.Get(info.title));
		// The [aaaaaa] and [-] markers are label color codes, so only the word "from" is tinted.
		labelTitle.text = string.Format("'{0}' [aaaaaa]from[-] {1} ", localizedTitle, info.sendUserNick);
		labelDesc.text = GetMailDesc((EGoodsType)info.subType, info.value);
		labelDesc.text += " ";
		labelDesc.text += DatabaseHelper.OnLocalization(Localization.instance.Get(info.message));
		// Mail main types 6 and 20 get ATTENDANCE_MSG appended directly after the message, with no
		// separator added.
		if (info.mainType == 6 || info.mainType == 20)
		{
			labelDesc.text += Localization.instance.Get("ATTENDANCE_MSG");
		}
		labelTime.text = TimeHelper.GetDiffTimeFromCurrentTimeAndGetString(info.receiveDate) + " " + Localization.instance.Get("BEFORE");
		// A validDays of 0 means the mail never expires; otherwise expiry is receiveDate plus
		// validDays, e.g. 7 shows the time left until seven days after receipt.
		if (info.validDays == 0)
		{
			labelTime.text += Localization.instance.Get("MSG_MAIL_VALIDDAYS_INFINITE");
		}
		else
		{
			labelTime.text += string.Format(Localization.instance.Get("MSG_MAIL_VALIDDAYS_REMAIN_TIME"), TimeHelper.GetDiffTimeToCurrentTimeAnGetString(info.receiveDate.AddDays(info.validDays)));
		}
		// The button shows while the mail is below GetContents confirmation or whenever it carries
		// a goods type (subType not 0); a plain mail at GetContents or later hides it.
		btnGet.SetActive(info.confirm < EMailConfirmType.GetContents || info.subType != 0);
		if (state == UIMailBox.Tab.MailBox)
		{
			labelGet.text = Localization.instance.Get("UI_LABEL_MESSAGE_DELETE");
		}
		else
		{
			labelGet.text = Localization.instance.Get("UI_LABEL_MESSAGE_GET");
		}
		Color color = Color.white;
		// Only ConfirmMessage dims the background to grey; every other confirm state stays white.
		if (info.confirm == EMailConfirmType.ConfirmMessage)
		{
			color = Color.grey;
		}
		UIManager.SetColor(spriteBackground, color);
	}

	/// <summary>
	/// Clears gridItems, then adds reward icons. For a Package, value is a package ID and each
	/// reward entry yields one icon cloned from the template named after its reward type; entries
	/// with no template are skipped, and an unknown package ID leaves the grid empty. Any other
	/// type yields one icon. count reaches the icon only for Material.
	/// </summary>
	public void RefreshRewardItem(XSUIState state, EGoodsType type, int value, int count = 0)
	{
		// Each refresh instantiates new children, so old icons must go first or those of earlier
		// mails would pile up.
		GameObjectHelper.DestroyAllChild(gridItems.gameObject);
		if (type == EGoodsType.Package)
		{
			DataPackage package;
			if (DataPackage.GetDicDataPackage().TryGetValue((uint)value, out package))
			{
				for (int i = 0; i < package.GetREWARD_TYPECount(); i++)
				{
					// The template is chosen by the reward type's enum name; a null result skips
					// the entry.
					GameObject template = state.SetActive(((EGoodsType)((int)package.GetREWARD_TYPE(i))).ToString());
					if (!(template != null))
					{
						continue;
					}
					GameObject item = (GameObject)Object.Instantiate(template, new Vector3(0f, 0f, 0f), Quaternion.identity);
					item.SetActive(true);
					// The clone keeps the enum name the template was picked by, which
					// OnPressShowSimpleInfo parses back into an EGoodsType.
					item.name = item.name.Replace("(Clone)", string.Empty);
					// After re-parenting, scale and position are reset so the clone sits at the
					// grid's own scale, and the row's layer is copied so the same camera draws it.
					item.transform.parent = gridItems.gameObject.transform;
					item.transform.localScale = Vector3.one;
					item.transform.localPosition = Vector3.zero;
					NGUITools.SetLayer(item, base.gameObject.layer);
					// Reward type 12 stores two comma-separated parts: the first is passed as the
					// value and the second is parsed as the count, e.g. "1005,3" gives value
					// "1005" and count 3.
					if (package.GetREWARD_TYPE(i) == 12)
					{
						string[] parts = package.GetREWARD_VALUE(i).Split(',');
						RefreshRewardItemValue(item, (EGoodsType)((int)package.GetREWARD_TYPE(i)), parts[0], int.Parse(parts[1]));
					}
					else
					{
						RefreshRewardItemValue(item, (EGoodsType)((int)package.GetREWARD_TYPE(i)), package.GetREWARD_VALUE(i));
						// Type 20 entries also get a character gacha icon set from the same value.
						if (package.GetREWARD_TYPE(i) == 20)
						{
							GameHelper.SetCharacterGachaIcon(item, package.GetREWARD_VALUE(i));
						}
					}
				}
			}
		}
		else
		{
			GameObject template = state.SetActive(type.ToString());
			if (template != null)
			{
				GameObject item = (GameObject)Object.Instantiate(template, new Vector3(0f, 0f, 0f), Quaternion.identity);
				item.SetActive(true);
				item.name = item.name.Replace("(Clone)", string.Empty);
				item.transform.parent = gridItems.gameObject.transform;
				item.transform.localScale = Vector3.one;
				item.transform.localPosition = Vector3.zero;
				NGUITools.SetLayer(item, base.gameObject.layer);
				// Only Material passes the mail count on; other types use the default 0.
				if (type == EGoodsType.Material)
				{
					RefreshRewardItemValue(item, type, value.ToString(), count);
				}
				else
				{
					RefreshRewardItemValue(item, type, value.ToString());
					if (type == EGoodsType.CharacterGacha)
					{
						GameHelper.SetCharacterGachaIcon(item, value.ToString());
					}
				}
			}
		}
		// Tells the grid to lay out the newly added children.
		gridItems.repositionNow = true;
	}

	/// <summary>
	/// Fills one cloned icon. Character, Equipment and Material set the first matching frame
	/// component, inactive children included; value is parsed as a numeric ID, and text that is not
	/// a number is resolved with GameHelper.GetIDByEnumID. Equipment always shows a count of 1,
	/// while Material shows count. Any other type writes value into the first label, but only when
	/// GameHelper.IsGoods accepts the type; with no frame or label the icon is left as it is.
	/// </summary>
	public void RefreshRewardItemValue(GameObject item, EGoodsType type, string value, int count = 0)
	{
		if (type == EGoodsType.Character)
		{
			UICharacterFrameLow[] frames = item.GetComponentsInChildren<UICharacterFrameLow>(true);
			if (frames.Length > 0)
			{
				uint id;
				if (!uint.TryParse(value, out id))
				{
					id = GameHelper.GetIDByEnumID(value);
				}
				UIManagerHelper.SetCharacterFrameLowByID(frames[0].gameObject, id);
			}
		}
		else if (type == EGoodsType.Equipment)
		{
			UIItemFrame[] frames = item.GetComponentsInChildren<UIItemFrame>(true);
			if (frames.Length > 0)
			{
				uint id;
				if (!uint.TryParse(value, out id))
				{
					id = GameHelper.GetIDByEnumID(value);
				}
				UIManagerHelper.SetItemFrame(frames[0].gameObject, id, 1);
			}
		}
		else if (type == EGoodsType.Material)
		{
			UIItemFrame[] frames = item.GetComponentsInChildren<UIItemFrame>(true);
			if (frames.Length > 0)
			{
				uint id;
				if (!uint.TryParse(value, out id))
				{
					id = GameHelper.GetIDByEnumID(value);
				}
				UIManagerHelper.SetItemFrame(frames[0].gameObject, id, count);
			}
		}
		else
		{
			UILabel[] labels = item.GetComponentsInChildren<UILabel>(true);
			if (labels != null && labels.Length != 0 && GameHelper.IsGoods(type))
			{
				labels[0].text = value;
				labels[0].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows a package's rewards with no mail behind it: the time and button caption are cleared,
	/// and the description is the localized arena title.
	/// </summary>
	public void SimpleSetup(SimpleInfo info)
	{
		labelTitle.text = info.title;
		// The key is ARENA_ plus the enum member's name, e.g. a member named X yields ARENA_X.
		labelDesc.text = Localization.Localize("UI_LABEL_ARENATITLE") + " : " + Localization.Localize("ARENA_" + info.arenaTitleValue);
		labelTime.text = string.Empty;
		labelGet.text = string.Empty;
		RefreshRewardItem(rewardState, EGoodsType.Package, (int)info.packageID);
	}

	private void OnClickGet(GameObject go)
	{
	}

	/// <summary>
	/// Maps a pressed reward icon back to its goods. The parent's name must parse as an integer
	/// index, otherwise nothing is shown. For a Package mail that index selects the package reward
	/// entry, and only entries of reward types 20 to 23 with a numeric value open the info popup.
	/// For other mails the pressed object's name is parsed as the EGoodsType and the mail value is
	/// passed as its ID.
	/// </summary>
	private void OnPressShowSimpleInfo(GameObject go)
	{
		int index;
		if (int.TryParse(go.transform.parent.name, out index))
		{
			if ((EGoodsType)currentMailInfo.subType == EGoodsType.Package)
			{
				DataPackage package;
				uint rewardId;
				if (DataPackage.GetDicDataPackage().TryGetValue((uint)currentMailInfo.value, out package) && (package.GetREWARD_TYPE(index) == 20 || package.GetREWARD_TYPE(index) == 21 || package.GetREWARD_TYPE(index) == 23 || package.GetREWARD_TYPE(index) == 22) && uint.TryParse(package.GetREWARD_VALUE(index), out rewardId))
				{
					Root.Instance.CommonUIManager.OnShowOtherItemSimpleInfo((EGoodsType)package.GetREWARD_TYPE(index), (int)rewardId);
				}
			}
			else
			{
				Root.Instance.CommonUIManager.OnShowOtherItemSimpleInfo((EGoodsType)System.Enum.Parse(typeof(EGoodsType), go.name), currentMailInfo.value);
			}
		}
	}

	/// <summary>
	/// Pairs with OnPressShowSimpleInfo: releasing the press hides the popup.
	/// </summary>
	private void OnReleaseHideSimpleInfo()
	{
		Root.Instance.CommonUIManager.OnHideOtherItemSimpleInfo();
	}
}
