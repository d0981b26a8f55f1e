/*
 * Runs a tabbed shop screen as a state machine keyed by Tab. Awake sorts every DataShop record
 * into one list per tab, and OnEnable rebuilds the package list, subscribes to Messenger events
 * and refreshes the notice badges. SetShopState changes the active tab, updates the badges and the
 * VIP bar, then has that tab's draggable panel build its rows through RefreshShopList or
 * RefreshPackageShopList. Payment results arrive through Messenger and act on the static
 * selectedItem, and OnDisable removes the same listeners that OnEnable added. Other code can ask
 * for an event refresh through a static flag, which the next Update consumes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShop : FSM<UIShop.Tab>
{
	/// <summary>
	/// Starts at Max, which no click handler passes, so the first SetShopState always counts as a
	/// change and runs ChangeState, uiState and CheckOn.
	/// </summary>
	private UIShop.Tab currnetTab = UIShop.Tab.Max;

	[System.Serializable]
	public class ShopTap
	{
		public UICheckbox checkbox;
		/// <summary>
		/// Hidden for every tab in Awake and not shown again anywhere in this class.
		/// </summary>
		public GameObject newObj = null;
		/// <summary>
		/// Badge that SetNavigation turns on or off for each tab.
		/// </summary>
		public GameObject NoticeObj = null;
	}

	public enum Tab
	{
		Character,
		Item,
		Cash,
		VipRecharge,
		Package,
		Max,
	}

	private const int MIN_VIP_LEVEL = 1;
	private const int MAX_VIP_LEVEL = 15;


	/// <summary>
	/// Sized to (int)Tab.Package, which is 4, so it holds Character, Item, Cash and VipRecharge
	/// only. Package rows come from listPackageShopInfo instead. A slot stays null when no record
	/// maps to that tab.
	/// </summary>
	private List<DataShop>[] listShopInfo = new List<DataShop>[(int)Tab.Package];
	private bool VIPBenefit = false;
	private int benefitInfoLevel = 0;
	private List<DataShop> listCurrentShopInfo = new List<DataShop>();
	private List<DataPackageShop> listPackageShopInfo = new List<DataPackageShop>();
	private bool mStarted = false;
	/// <summary>
	/// Indexed by (int)Tab; BuildShopList checks the length before indexing.
	/// </summary>
	public XSUIDraggablePanelInventory[] penalList = null;

	public XSUIState uiState = null;

	public GameObject currentVIPInfo = null;
	public GameObject VIPBenefitInfo = null;
	public GameObject btnBenefitRight = null;
	public GameObject btnBenefitLeft = null;
	/// <summary>
	/// Event notice slots, filled in order by RefreshEvent.
	/// </summary>
	public GameObject[] btnNoticeFlag = null;

	public UILabel labelVIPBenefit = null;
	public ShopTap[] tabs = null;

	/// <summary>
	/// Static, so every UIShop shares it; the payment and package-refresh handlers act on whichever
	/// item was last stored here.
	/// </summary>
	static public UIShopItem selectedItem = null;
	float currentDayCheck = 1.0f;

	// Event Info
	public GameObject btnEvent = null;
	public GameObject popupEvent = null;
	public XSUIDraggablePanelInventory panelEvent = null;
	public UILabel labelEmptyEvent = null;

	private List<CompletionInfo> listCompletionInfo = new List<CompletionInfo>();
	
	public override void Awake()
	{
		base.Awake();

		Dictionary<uint,DataShop> dicDataShop = DataShop.GetDicDataShop();
		foreach(KeyValuePair<uint,DataShop> pair in dicDataShop)
		{
			Tab tab = Tab.Max;

			// Categories not named below leave tab at Max, and the length check then drops them.
			EShopCategory category = (EShopCategory)pair.Value.GetCATEGORY();
			switch(category)
			{
			case EShopCategory.Character:
				tab = Tab.Character;
				break;
			case EShopCategory.EquipItem:
				tab = Tab.Item;
				break;

			case EShopCategory.Stamina:
			case EShopCategory.PStamina:
			case EShopCategory.Gold:
				tab = Tab.VipRecharge;
				break;

			case EShopCategory.Cash:
				tab = Tab.Cash;
				break;

			}

			// Max (5) falls outside the 4-slot array, so unmapped records are never stored.
			if((int)tab < listShopInfo.Length)
			{
				if(listShopInfo[ (int)tab ] == null)
				   listShopInfo[ (int)tab ] = new List<DataShop>();

				listShopInfo[ (int)tab ].Add(pair.Value);
			}
		}

		Debug.Log("listPackageShopInfo count : " + listPackageShopInfo.Count);

		for (int i=0; i<tabs.Length; ++i)
		{
			tabs[i].newObj.SetActive(false);
		}
	}

	void Start()
	{
		Debug.Log(name);
		// SetShopState also sets mStarted, so a tab chosen before Start is not overridden with
		// Character.
		if (mStarted == false)
		{
			SetShopState(Tab.Character);
			mStarted = true;
		}
	}

	/// <summary>
	/// Static, so a request from anywhere is picked up by the next Update of any active instance.
	/// </summary>
	static bool bRefreshEvent = false;
	static public void ShopRefreshEvent()
	{
		bRefreshEvent = true;
	}

	void Update()
	{
		if(bRefreshEvent)
		{
			// Cleared before RefreshEvent runs, so a request made during the refresh still
			// triggers another pass on a later frame.
			bRefreshEvent = false;
			RefreshEvent();
		}
	}

	void OnEnable()
	{
		// Each listener here is removed with the same delegate in OnDisable; adding one without
		// its removal would leave a handler bound to a disabled shop.
		Messenger.AddListener("SetVIPSlider", SetVIPSlider);
		Messenger.AddListener("OnUpdateCompletion", OnUpdateCompletion);
		Messenger<string, string, bool>.AddListener("OnCompletePay", OnCompletePay);
		Messenger<string>.AddListener("OnFailedPay", OnFailedPay);
		Messenger.AddListener("OnRefreshPackage", OnRefreshPackage);
		Messenger.AddListener("RefreshMyCardCoin", RefreshMyCardCoin);
		
		Messenger<string >.Broadcast("PlaySound", "Shop", MessengerMode.DONT_REQUIRE_LISTENER);
		// Sent after RefreshMyCardCoin is registered above, so this instance's own handler runs at
		// once.
		Messenger.Broadcast("RefreshMyCardCoin", MessengerMode.DONT_REQUIRE_LISTENER);

		Messenger.AddListener("SetNavigation", SetNavigation);

		// 리빌드 리셋 체크하기
		if (TimeHelper.IsChangeDay(RebuyInfo.updateDate,"rebuyDailyResetHour"))
		{
			// Resets the local rebuy counts once a reset boundary has passed. Stamping updateDate
			// afterwards keeps later enables on the same day from resetting again.
			Root.Instance.UserInfo.CountInitRebuyLocalInfo();
			RebuyInfo.updateDate = TimeHelper.GetServerCurrentTime();
		}

		var init  = GetLabel("Init");
		var hour = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "rebuyDailyResetHour");
		init.text = string.Format(Localization.Localize("UI_LABEL_SHOP_BUY_RESET_COUNT"), TimeHelper.GetTimeStringFromCurrentTimeByHour(hour));

		RefreshEvent();

		// Rebuilt on every enable, so package visibility reflects the current conditions before
		// the Package tab can be built.
		RefreshPackageList();
		// Opens with the benefit panel closed, showing the user's own VIP level.
		ShowVipBenefit(false, Root.Instance.UserInfo.VipLevel);

		Root.Instance.CommonUIManager.OnShowPackagePopup(EPackageShopPopupType.LoginAndEnterShop);
		Root.Instance.CommonUIManager.OnShowPackagePopup(EPackageShopPopupType.EnterShop);
	}

	void RefreshMyCardCoin()
	{
		UIGrid grid = this.GetControlComponent<UIGrid>("Tab", this.gameObject);
		if(grid != null)
		{
			GameObject obj = GetControlGameObject("MyCard", grid.gameObject);
			if(obj != null)
			{
				// The MyCard balance is shown only for the MyCard store type.
				obj.SetActive(Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard);
				if(obj.activeSelf)
				{
					UILabel label = this.GetControlComponent<UILabel>("labelMyCard", obj);
					if(label != null) {
						label.text = Root.Instance.UserInfo.MyCardCoin.ToString();
					}
				}
			}
			// Repositioning the grid closes the gap left when the MyCard entry is shown or hidden.
			grid.repositionNow = true;
		}
	}

	void RefreshPackageList()
	{
		if(listPackageShopInfo != null)
			listPackageShopInfo.Clear();

		Dictionary<uint, DataPackageShop> dicDataPackage = DataPackageShop.GetDicDataPackageShop();
		foreach(KeyValuePair<uint, DataPackageShop> pair in dicDataPackage)
		{
			// Only records whose GetSTATE() returns 3 are considered; all others are never listed.
			if(pair.Value.GetSTATE() == 3)
			{
				bool isOpen = Root.Instance.CheckPackageCondition(pair.Value.GetID());

				if(isOpen)
				{
					// This one ID is further gated: it is always open on the review server, and
					// elsewhere only when the "Ultimate" content is open.
					if(pair.Value.GetID() == 2600011)
					{
						isOpen = NetworkManager.isReviewServer ? true : GameHelper.isOpenContents("Ultimate");
					}
				}

				if(isOpen)
					listPackageShopInfo.Add(pair.Value);
			}
		}
	}

	void RefreshEvent()
	{
		listCompletionInfo = Root.Instance.UserInfo.GetCompletionByCategory((int)ECompletionCategory.Event);
		// Keeps unclaimed event completions (rewardState 0) of the PurchasePrice or
		// PurchaseAddItem types. OnClickEvent's panel reads this same field.
		listCompletionInfo = listCompletionInfo.FindAll( (c) => { return (c.rewardState == 0 && (c.type == (int)ECompletionType.PurchasePrice || (int)ECompletionType.PurchaseAddItem == c.type)); } );

		for(int i=0; i<btnNoticeFlag.Length; ++i)
		{
			btnNoticeFlag[i].SetActive(false);
		}

		// index counts filled slots separately from i, so skipped entries leave no gaps. For
		// example, with 3 slots and completions [AddItem without hot time, Price, Price], slots 0
		// and 1 show the price bonus and slot 2 stays hidden.
		int index =0;
		if(listCompletionInfo.Count>0)
		{
			for(int i=0; i<listCompletionInfo.Count; ++i)
			{
				if(btnNoticeFlag.Length<= index)
					break;

				if(btnNoticeFlag[index] != null)
				{
					UILabel labelDesc = this.GetControlComponent<UILabel>("labelDesc", btnNoticeFlag[index]);
					
					if(listCompletionInfo[i].type == (int)ECompletionType.PurchasePrice)
					{
						if(labelDesc != null)
						{
							btnNoticeFlag[index].SetActive(true);
							labelDesc.text = string.Format( Localization.instance.Get("UI_LABEL_CASH_PURCHASE_BONUS"), listCompletionInfo[i].rewardValue);
							index++;
						}
					}
					else if((int)ECompletionType.PurchaseAddItem == listCompletionInfo[i].type)
					{
						if(HotTime.isExist(ECompletionType.PurchaseAddItem, listCompletionInfo[i]))
						{
							if(labelDesc != null)
							{
								btnNoticeFlag[index].SetActive(true);
								labelDesc.text = listCompletionInfo[i].title;
								index++;
							}
						}
					}
				}
			}
		}
	}

	void OnUpdateCompletion()
	{
		RefreshEvent();
		SetNavigation();
	}

	void OnDisable()
	{
		Messenger.RemoveListener("SetVIPSlider", SetVIPSlider);
		Messenger.RemoveListener("OnUpdateCompletion", OnUpdateCompletion);
		Messenger<string, string, bool>.RemoveListener("OnCompletePay", OnCompletePay);
		Messenger<string>.RemoveListener("OnFailedPay", OnFailedPay);
		Messenger.RemoveListener("OnRefreshPackage", OnRefreshPackage);
		Messenger.RemoveListener("RefreshMyCardCoin", RefreshMyCardCoin);

		Messenger< string >.Broadcast("StopSound", "Shop", MessengerMode.DONT_REQUIRE_LISTENER);

		Messenger.RemoveListener("SetNavigation", SetNavigation);
	}

	private bool isTutorialShopItem(uint id)
	{
		// True only for IDs 1420001 and 1420002; the range is inclusive.
		if (id >= 1420001 && id <= 1420002)
		{
			return true;
		}

		return false;
	}
	

	/// <summary>
	/// item sorting
	/// </summary>
	/// <param name="tab">Tab.</param>
	///  - free rebuy alway first  
	private void SortByFreeRebuy(Tab tab)
	{
		// Once the tutorial is done, these two IDs are removed from the cached Character list
		// itself, so they stay gone for this instance. Remove does nothing when an entry is
		// already gone, so repeated calls are harmless.
		if (Root.Instance.UserInfo != null && Root.Instance.UserInfo.isCompleteTutorial && tab==Tab.Character)
		{
			for (uint i = 1420001; i <= 1420002; ++i)
			{
				listShopInfo [(int)tab].Remove (DataShop.GetByID (i));
			}
		}

		var list = listShopInfo [(int)tab];
		list.Sort (delegate (DataShop l, DataShop r) {
			var lr = Root.Instance.UserInfo.GetRebuyLocalInfo (l.GetID ());
			var rr = Root.Instance.UserInfo.GetRebuyLocalInfo (r.GetID ());

			// freeRebuyID가 0보다 크므로, 또한, freeRebuyID가 다음 번호를 가리키므로
			// 뺄셈하면 무조건 -(value) 가 나옴
			uint lOrder = l.GetID(), rOrder = r.GetID ();
			// Subtracting the larger ID from a free item's ID makes its uint wrap around. The
			// final int cast turns the difference back into a negative number, so free items sort
			// first and ties keep ID order. For example, l=100 free and r=200: lOrder wraps to
			// 2^32-100, and (int)(lOrder-200) = -300, so l comes first.
			uint max = Math.Max(lOrder, rOrder);

			if (Root.Instance.UserInfo != null && !Root.Instance.UserInfo.isCompleteTutorial)
			{
				// During the tutorial, free status comes from the shop record itself. Afterwards
				// it comes from the user's rebuy state in lr and rr.
				if (RebuyInfo.isFreeRebuy(l))
					lOrder-=max;

				if (RebuyInfo.isFreeRebuy(r))
					rOrder-=max;
			}
			else
			{
				if (lr.canBePurchasedForFree (lOrder))
					lOrder -= max;
				
				if (rr.canBePurchasedForFree (rOrder))
					rOrder -= max;
			}

			return (int)(lOrder - rOrder);
		});
	}

	public void SetShopState(Tab tab)
	{
		// The tab-change steps run only on a real change. Picking the current tab again still
		// refreshes the badges, the VIP bar and the list.
		if (currnetTab != tab)
		{
			currnetTab = tab;

			ChangeState(tab, false);
			uiState.SetActive(tab.ToString());
			CheckOn(tab);
		}

		SetNavigation();
		SetVIPSlider();

		BuildShopList();

		mStarted = true;

		if (tab == Tab.Character)
		{
			// DONT_REQUIRE_LISTENER means this broadcast is silently dropped when no help listener
			// is registered.
			Messenger<string, string, string>.Broadcast("OnShowHelp", "Character", "Grade", string.Empty, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	
	public void SetNavigation()
	{
		// 재구매 여부 체크
		uint[] indexArray = {
			1410014,
			1410012,
			1410007,
			1410009,
			1410020
		};

		// A flag is true when the rebuy entry has no expiry or its expiry has already passed.
		var flags = new bool[indexArray.Length];
		for (int i = 0; i < indexArray.Length; i++)
		{
			var rebuyInfo = Root.Instance.UserInfo.GetRebuyLocalInfo (indexArray[i]);
			TimeSpan LeftTime = rebuyInfo._expiredTime - TimeHelper.GetServerCurrentTime ();

			if (rebuyInfo.expiredTime == null)
				flags [i] = true;

			if (TimeSpan.Zero > LeftTime) {
				flags[i] = true;
			}
		}
		
		if(tabs[(int)Tab.Character].NoticeObj != null)
		{
			// The Character badge uses the entries at index 2 and 3 of indexArray.
			if(flags[2] || flags[3])
			{
				tabs[(int)Tab.Character].NoticeObj.SetActive(true);
			}
			else
				tabs[(int)Tab.Character].NoticeObj.SetActive(false);
		}

		if(tabs[(int)Tab.Item].NoticeObj != null)
		{
			// The Item badge uses the entries at index 0 and 1.
			if(flags[0] || flags[1])
			{
				tabs[(int)Tab.Item].NoticeObj.SetActive(true);
			}
			else
				tabs[(int)Tab.Item].NoticeObj.SetActive(false);
		}
		// 캐시 플래그
		if(tabs[(int)Tab.Cash].NoticeObj != null)
		{
			int cashNoticeCount = 0;
			// This local shadows the field, so the list RefreshEvent stored is left untouched. It
			// also includes PackageBuy, which RefreshEvent leaves out.
			List<CompletionInfo> listCompletionInfo = Root.Instance.UserInfo.GetCompletionByCategory((int)ECompletionCategory.Event);
			listCompletionInfo = listCompletionInfo.FindAll( (c) => { return (c.rewardState == 0 && 
				(c.type == (int)ECompletionType.PurchasePrice || (int)ECompletionType.PurchaseAddItem == c.type || (int)ECompletionType.PackageBuy == c.type)); } );

			for(int i=0; i<listCompletionInfo.Count; ++i)
			{
				if(listCompletionInfo[i].type == (int)ECompletionType.PurchasePrice)
				{
						cashNoticeCount++;
				}
				else if((int)ECompletionType.PurchaseAddItem == listCompletionInfo[i].type)
				{
					if(HotTime.isExist(ECompletionType.PurchaseAddItem, listCompletionInfo[i]))
					{
							cashNoticeCount++;
					}
				}
				else if((int)ECompletionType.PackageBuy == listCompletionInfo[i].type)
				{
					bool isShow = true;
					uint benefitMonthlyID = 0;	// 월간 혜택
					uint benefitTrainingID = 0;	// 훈련

					benefitMonthlyID = 1410028;
					benefitTrainingID = 1490014;
					
					MonthlyInfo benefitMonthlyInfo = Root.Instance.UserInfo.GetMonthlyInfo(benefitMonthlyID);
					MonthlyInfo benefitMessageInfo = Root.Instance.UserInfo.GetMonthlyInfo(benefitTrainingID);

					if(benefitMonthlyInfo != null)
					{
						TimeSpan leftTime = TimeSpan.Zero;
						// A null rewardExpiredTime leaves leftTime at zero, which counts as no
						// running benefit.
						if (benefitMonthlyInfo.rewardExpiredTime != null)
							leftTime = benefitMonthlyInfo._rewardExpiredTime - TimeHelper.GetServerCurrentTime();
						
						// A running benefit in either monthly entry suppresses the PackageBuy
						// notice.
						if (TimeSpan.Zero < leftTime)
						{
							isShow = false;
						}
					}
					
					if(benefitMessageInfo != null)
					{
						TimeSpan leftTime = TimeSpan.Zero;
						if (benefitMessageInfo.rewardExpiredTime != null)
							leftTime = benefitMessageInfo._rewardExpiredTime - TimeHelper.GetServerCurrentTime();
						
						if (TimeSpan.Zero < leftTime)
						{
							isShow = false;
						}
					}

					if(isShow)
					{
						cashNoticeCount++;
					}
				}
			}

			tabs[(int)Tab.Cash].NoticeObj.SetActive( cashNoticeCount > 0 );
		}

		if(tabs[(int)Tab.VipRecharge].NoticeObj != null)
		{
			// The VipRecharge badge uses the entry at index 4.
			if(flags[4])
			{
				tabs[(int)Tab.VipRecharge].NoticeObj.SetActive(true);
			}
			else
				tabs[(int)Tab.VipRecharge].NoticeObj.SetActive(false);
		}

		if(tabs[(int)Tab.Package].NoticeObj != null)
		{
			// The Package badge is always hidden.
			tabs[(int)Tab.Package].NoticeObj.SetActive(false);
		}
	}

	public void SetShopStateByCurrent()
	{
		Tab prev = currnetTab;
		// Maps the unset Max value, or any out-of-range value, back to Character.
		if (prev < 0 || prev >= Tab.Max)
			prev = Tab.Character;

		SetShopState(prev);
	}

	void CheckOn(Tab tab)
	{
		// Relies on tabs being laid out in Tab order.
		tabs[(int)tab].checkbox.isChecked = true;
	}

	void OnRestrictList()
	{
		if (Root.Instance.UserInfo != null && !Root.Instance.UserInfo.isCompleteTutorial)
		{
			// Only during the tutorial; the count passed is the current tab's item count, taken
			// from the package list on the Package tab.
			if (Root.Instance.tutorialUIManager != null)
				Root.Instance.tutorialUIManager.RestrictShopList (penalList [(int)CurrentState], CurrentState == Tab.Package ? listPackageShopInfo.Count : listShopInfo [(int)CurrentState].Count);
		}
	}

	void BuildShopList()
	{ 
		if(CurrentState != Tab.Package)
		{
			// This is the same list object as the slot, so SortByFreeRebuy below also reorders
			// what RefreshShopList reads.
			listCurrentShopInfo = listShopInfo[ (int)CurrentState ];
			if(listCurrentShopInfo == null)
				return;

			if ((int)CurrentState < penalList.Length)
			{ 
				SortByFreeRebuy (CurrentState);

				penalList [(int)CurrentState].BuildInventory(listCurrentShopInfo.Count, new XSUIDraggablePanelInventory.callbackRefresh(RefreshShopList), this.gameObject, OnRestrictList);
			}
		}
		else
		{
			if(listPackageShopInfo == null)
				return;
			
			if ((int)CurrentState < penalList.Length)
				penalList [ (int)CurrentState ].BuildInventory(listPackageShopInfo.Count, new XSUIDraggablePanelInventory.callbackRefresh(RefreshPackageShopList), this.gameObject, OnRestrictList);
		}
	}

	public void SetVIPSlider()
	{
		UILabel labelVip = GetLabel("VIPLevel", currentVIPInfo);
		UISlider slider = GetSlider("UserExp", currentVIPInfo);
		UILabel labelExp = GetLabel("VIPExp", currentVIPInfo);

		labelVip.text = "VIP " + Root.Instance.UserInfo.VipLevel;
		// level,rate
		if (Root.Instance.UserInfo.VipExp >= Root.Instance.UserInfo.GetMaxVipLevelExp())
		{
			slider.GetComponent<XSUIAnimatedSlider>().Setup(1, 1, 1);
			labelExp.text = "Max";
		} else
		{
			DataBalance balance = DataBalance.GetByEnumID("USER_VIP_EXP");
			
			// min is the width of the current level's range and current is the progress into it.
			// For example, with GetLEVEL(2)=300, GetLEVEL(3)=700, VipLevel 3 and VipExp 500,
			// min=400, current=200 and the label reads "200/400". At level 0 nothing is
			// subtracted.
			int min = balance.GetLEVEL(Root.Instance.UserInfo.VipLevel) - (Root.Instance.UserInfo.VipLevel <= 0 ? 0 : balance.GetLEVEL(Root.Instance.UserInfo.VipLevel - 1));
			int current = Root.Instance.UserInfo.VipExp - (Root.Instance.UserInfo.VipLevel <= 0 ? 0 : balance.GetLEVEL(Root.Instance.UserInfo.VipLevel - 1));
			
			slider.GetComponent<XSUIAnimatedSlider>().Setup(current, min, current);
			labelExp.text = current + "/" + min.ToString();
		}
	}

	void RefreshShopList(XSUIDraggablePanelInventory.Line line)
	{
		for (int i=0; i<line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;
			if (index < listCurrentShopInfo.Count)
			{
				line.go[i].SetActive(true);
				// The row's GameObject is named after the shop ID.
				line.go[i].name = listCurrentShopInfo[index].GetID().ToString();
				UIShopItem item = line.go[i].GetComponent<UIShopItem>();
				RefreshShopItem(item, listCurrentShopInfo[index]);
				item.SetRebuy();
				item.shopItemID = listCurrentShopInfo[index].GetID();
				
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}

	void RefreshPackageShopList(XSUIDraggablePanelInventory.Line line)
	{
		for (int i=0; i<line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;
			if (index < listPackageShopInfo.Count)
			{
				line.go[i].SetActive(true);
				line.go[i].name = listPackageShopInfo[index].GetID().ToString();
				UIShopItem item = line.go[i].GetComponent<UIShopItem>();
				RefreshPackageShopItem(item, listPackageShopInfo[index]);
				item.shopItemID = listPackageShopInfo[index].GetID();
				
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// refesh user interface
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="data">Data.</param>
	void RefreshShopItem(UIShopItem item, DataShop data)
	{
		item.state = data.GetCATEGORY();
		item.labelName.text = data.GetNAME();
		item.labelCost.text = item.GetShopCost(data);

		if (item.state == (uint)EShopCategory.Stamina || item.state == (uint)EShopCategory.PStamina)
		{
			int cost = 0;		
			// For stamina items the shown cost is COST times VALUE: cost 5 and value 10 show "50".
			// If either fails to parse, the GetShopCost text stays.
			if(int.TryParse(data.GetCOST(), out cost))
			{
				int count = 0;
				if(int.TryParse(data.GetVALUE(), out count))
				{
					item.labelCost.text = (cost*count).ToString();
				}
			}
		}

		if(item.state != (uint)EShopCategory.Character)
		{
			item.spriteNation.gameObject.SetActive(false);
			item.spriteItem.gameObject.SetActive(true);
			item.spriteItem.spriteName = data.GetICON();
			item.spriteItem.MakePixelPerfect();

		}else
		{
			item.spriteItem.gameObject.SetActive(false);
			item.spriteNation.gameObject.SetActive(true);
			item.spriteNation.spriteName = data.GetICON();
			item.spriteNation.MakePixelPerfect();
		}

		item.spriteCost.gameObject.SetActive(true);
		string spriteMoneyName = string.Empty;
		switch (data.GetCOST_TYPE()) {
		case (int)EGoodsType.Dollar:
			// Dollar prices get an icon only under MyCard; otherwise the icon is hidden and its
			// sprite name stays empty. Cost types not listed also leave the name empty.
			if(Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
			{
				spriteMoneyName = "mycard_icon";
			}
			else
				item.spriteCost.gameObject.SetActive(false);
			break;
		case (int)EGoodsType.Cash:
			spriteMoneyName = "Cash";
			break;
		case (int)EGoodsType.Gold:
			spriteMoneyName = "Coin";
			break;
		case (int)EGoodsType.AllyPoint:
			spriteMoneyName = "AllyPoint";
			break;
		case (int)EGoodsType.SkullRing:
			spriteMoneyName = "SkullRing";
			break;
		case (int)EGoodsType.Trophy:
			spriteMoneyName = "Trophy";
			break;
		case (int)EGoodsType.Silver:
			spriteMoneyName = "Silver";
			break;
		case (int)EGoodsType.Gem:
			spriteMoneyName = "Gem";
			break;
		}
		item.spriteCost.spriteName = spriteMoneyName;
		item.spriteCost.MakePixelPerfect();	

		item.btnBuy.gameObject.SetActive(true);
		if (data.GetCATEGORY() == 1)
		{
			// For records with category 1, VALUE must parse as an int, since int.Parse throws
			// otherwise. Buy is hidden when the user already has that nation.
			var eNation = (ENation)int.Parse(data.GetVALUE());
			if (Root.Instance.UserInfo.HaveNation(eNation))
			{
				item.btnBuy.gameObject.SetActive(false);
			}
		}

		// 보너스 설정
		string bonus = data.GetBONUS();
		int bouns_int_value = 0;
		// The bonus row appears only when BONUS parses to a positive integer.
		if(int.TryParse(bonus, out bouns_int_value) && bouns_int_value>0)
		{
			item.goBonus.SetActive(true);
			UILabel label = this.GetControlComponent<UILabel>("labelDesc", item.goBonus);
			if(label != null)
			{
				label.text = string.Format( Localization.instance.Get("UI_LABEL_SHOP_CASH_BONUS"), bonus);
			}
		}
		else
		{
			item.goBonus.SetActive(false);
		}
	}

	void RefreshPackageShopItem(UIShopItem item, DataPackageShop data)
	{
		bool isShow = Root.Instance.IsShowPackageItem(data.GetID());

		item.state = (uint)EShopCategory.PackageItem;
		item.labelName.text = data.GetNAME();

		// The sold-out text still leaves the buy button active below.
		if(isShow)	item.labelCost.text = Localization.Localize("UI_LABEL_SHOP_ITEM_SHOW");
		else		item.labelCost.text = Localization.Localize("UI_LABEL_SHOP_ITEM_SELLOUT");
		item.spriteNation.gameObject.SetActive(false);
		item.spriteItem.gameObject.SetActive(false);

		// Started on this component, so Unity stops the download when the shop GameObject is
		// deactivated.
		StartCoroutine(item.DownloadImage());

		item.spriteCost.gameObject.SetActive(false);

		item.btnBuy.gameObject.SetActive(true);
	}

	private void SetVIPInfo(int vipLevel)
	{
		if (vipLevel < MIN_VIP_LEVEL || vipLevel > MAX_VIP_LEVEL)
			vipLevel = MIN_VIP_LEVEL;

		btnBenefitLeft.SetActive(true);
		btnBenefitRight.SetActive(true);

		var tilte = GetLabel("VIPTitle", VIPBenefitInfo);
		var desc = GetLabel("VIPDesc", VIPBenefitInfo);

		var left = GetLabel("VIPBenefit", btnBenefitLeft);
		var right = GetLabel("VIPBenefit", btnBenefitRight);

		tilte.text = string.Format( Localization.instance.Get("UI_LABEL_VIPBENEFIT_TITLE"), vipLevel.ToString());
		
		// D2 pads the level to two digits; level 5 gives "DESC_VIP05".
		string descKey = "DESC_VIP" + string.Format("{0:D2}", vipLevel);
		desc.text = DatabaseHelper.OnLocalization(descKey);

		left.text = "<< " + (vipLevel - 1) + "VIP";
		right.text = "VIP" + (vipLevel + 1) + " >>";

		// At the ends the arrow pointing outward is hidden, which keeps benefitInfoLevel within
		// 1..15 through clicks.
		switch (vipLevel)
		{
		case MIN_VIP_LEVEL:
			btnBenefitLeft.SetActive(false);
			break;
		case MAX_VIP_LEVEL:
			btnBenefitRight.SetActive(false);
			break;
		}
	}
	

	public void ShowVipBenefit(bool show, int vipLevel)
	{
		uiState.gameObject.SetActive(!show);
		VIPBenefitInfo.SetActive(show);
		labelVIPBenefit.text = show ? Localization.instance.Get("UI_LABEL_VIPBENEFIT_EXIT") : Localization.instance.Get("UI_LABEL_VIPBENEFIT");
		// OnClickVIPBenefit reads this to toggle the panel.
		VIPBenefit = show;
		SetVIPInfo(vipLevel);
	}

	void OnRefreshPackage()
	{
		if(selectedItem != null && selectedItem.state == (uint)EShopCategory.PackageItem)
		{
			// Only the selected package item is redrawn, looked up again by its shopItemID.
			DataPackageShop data = DataPackageShop.GetByID(selectedItem.shopItemID);
			RefreshPackageShopItem(selectedItem, data);
		}
	}

	void OnCompletePay(string purchaseData, string itemID, bool isPackage)
	{
		// Package payments are ignored by this handler.
		if(isPackage)
			return;

		var shopData = DataShop.GetDicDataShop();

		DataShop dataShop;
		if (selectedItem != null && shopData.TryGetValue(selectedItem.shopItemID, out dataShop)) {
			if (dataShop == null)
			{
				Debug.LogError("PayError!!!!!!!!!!!!!!!!!!!!! ShopItemID = " + selectedItem.shopItemID);
			}

			string storeKey = string.Empty;

			// Off Android, storeKey stays empty, so the match below succeeds only when itemID is
			// empty too.
			if(Application.platform == RuntimePlatform.Android)
			{
				if(Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay)
				{
					storeKey = dataShop.GetGOOGLE_STORE_KEY();
				}
				else if(Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
				{
					storeKey = dataShop.GetT_STORE_KEY();
				}
				else
					Debug.LogError("Check Store Type!!!!");
			}

			// A purchase counts only when the store key for the selected item equals the item ID
			// reported by the store.
			if(storeKey == itemID)
			{
				Debug.Log("[Pay storeKey] : " + storeKey);
				Debug.Log("[Pay Success]");
				Debug.Log("[itemID] : " + itemID);
				selectedItem.BuyCash(purchaseData); // 보낼 왕복 토큰의 base64 인코딩
			}
			else
			{
				Root.Instance.CommonUIManager.HideServerLoading();
				Debug.LogError("PayError!!!!!!!!!!!!!!!!!!!!! itemID != storeKey = " + itemID + " != " + storeKey);
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_PAY_FAIL", "CONFIRM", null, string.Empty);
			}
		}
		else
		{
			// The loading indicator is hidden on the failure paths. On the matched path
			// it is left to BuyCash.
			Root.Instance.CommonUIManager.HideServerLoading();
			
			Debug.LogError("PayError!!!!!!!!!!!!!!!!!!!!! ShopItemID = " + (selectedItem != null ? selectedItem.shopItemID.ToString() : "null"));
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_PAY_FAIL", "CONFIRM", null, string.Empty);
		}
	}

	void OnFailedPay(string error)
	{
		if(selectedItem != null)
		{
			Debug.LogError("[Pay Error] : " + selectedItem.shopItemID + " : " + error);
		}
		else
		{
			Debug.LogError("[Pay Error] : OnFailedPay SelectedItem is NULL " + error);
		}

		// Called on every failure, whether or not an item was selected.
		Root.Instance.CommonUIManager.HideServerLoading();
	}

	void OnClickBack(GameObject go)
	{
		Debug.Log("UIShop::OnClickBack()");
		// Deactivating triggers OnDisable, which removes the listeners and stops the shop sound.
		gameObject.SetActive(false);
	}

	void OnClickTabNation(GameObject go)
	{
	}

	void OnClickTabCharacter(GameObject go)
	{
		SetShopState( Tab.Character );
	}

	void OnClickTabItem(GameObject go)
	{
		SetShopState( Tab.Item );
	}

	void OnClickTabVipRecharge(GameObject go)
	{
		SetShopState( Tab.VipRecharge );
    }

	void OnClickTabCash(GameObject go)
	{
		SetShopState( Tab.Cash );
	}

	void OnClickTabPackage(GameObject go)
	{
		SetShopState( Tab.Package );
	}

	void OnClickVIPBenefit(GameObject go)
	{
		// Browsing always restarts from the user's own VIP level.
		benefitInfoLevel = Root.Instance.UserInfo.VipLevel;
		ShowVipBenefit(!VIPBenefit, benefitInfoLevel);
	}

	void OnClickBenefitLeft(GameObject go)
	{
		benefitInfoLevel = benefitInfoLevel - 1;
		SetVIPInfo(benefitInfoLevel);
	}

	void OnClickBenefitRight(GameObject go)
	{
		benefitInfoLevel = benefitInfoLevel + 1;
		SetVIPInfo(benefitInfoLevel);
	}
		
	void OnClickEvent(GameObject go)
	{
		popupEvent.gameObject.SetActive(true);

		// Refreshed first, so the count passed to the panel matches the list OnRefreshEventItem
		// reads.
		RefreshEvent();

		panelEvent.BuildInventory(listCompletionInfo.Count, new XSUIDraggablePanelInventory.callbackRefresh(OnRefreshEventItem), this.gameObject, null);

		labelEmptyEvent.gameObject.SetActive(listCompletionInfo.Count <=0);
	}

	void OnRefreshEventItem(XSUIDraggablePanelInventory.Line line)
	{
		for (int i=0; i<line.go.Length; i++)
		{
			// Same row-by-row slot layout as RefreshShopList.
			int index = line.idx * line.go.Length + i;
			if (index < listCompletionInfo.Count)
			{
				line.go[i].name = listCompletionInfo[index].id.ToString();
				line.go[i].SetActive(true);
				
				UILabel labelName = this.GetControlComponent<UILabel>("labelTitle", line.go[i]);
				if(labelName != null)
				{
					labelName.text = listCompletionInfo[index].dataCompletion.GetNAME();
				}

				UILabel labelDesc = this.GetControlComponent<UILabel>("labelDesc", line.go[i]);
				if(labelDesc != null)
				{
					labelDesc.text = listCompletionInfo[index].dataCompletion.GetDESC();
				}
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}

	void OnNetworkCallback_Rebuy(System.Collections.Hashtable result) 
	{
		var rebuy = (string)result["rebuy"];
		Debug.Log ("OnNetworkCallback_Rebuy : " + rebuy);

		// The rebuy value is stored before the current tab's panel is called, so anything it
		// triggers sees the new value.
		Root.Instance.UserInfo.Rebuy = rebuy;
		penalList[(int)CurrentState].callRegisteredFuntion ();
	}
}
