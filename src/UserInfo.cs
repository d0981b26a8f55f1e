using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's state, as UserService.loginUser and the rest of the login chain return it, kept
/// up to date by the screens' replies.
/// </summary>
public class UserInfo
{
	public uint Key;
	public string Nickname;
	public int UserType;
	public int GameDBServerID;
	public string CountryCode;
	public int Exp;
	public int VipExp;
	public int Gold;
	public int Cash { get; private set; }
	public int AllyPoint { get; private set; }
	public int SkullRing { get; private set; }
	public int Trophy { get; private set; }
	public int Silver { get; private set; }
	public int Gem { get; private set; }
	public int EventMaterial { get; private set; }
	public int MyCardCoin { get; private set; }
	public int MaxStamina;
	public int MaxPStamina;
	public int MaxCharacterInventoryCount;
	public int MaxItemInventoryCount;
	public int MaxDeckCount;
	public int MaxAllyCount;
	public int LastDungeonID;
	public int LastDungeonContentsOpenFlag;
	public bool isCompleteTutorial;
	public bool isCompletedBootCamp;
	public int SelectedNation;
	public int Nations;
	public int ArenaTitle;
	public int GuildKey;
	public int GuildAlert;
	public int Recommendation;
	public int NationSkillUserLevel;
	public int DeckIndex;
	public int heroEventID;
	public int nextHeroEventID;
	public int heroEventCount;
	public bool IsAttendanceCheck;
	public int AttendanceCount;
	public int ReturnCount;
	public Hashtable DungeonRetry = new Hashtable();
	public DateTime FacebookInviteTime;
	public DateTime AllyReceiveTime;
	public TreasureIslandInfo TreasureIslandInfo;
	public ArenaRecord ArenaRecord = new ArenaRecord();
	public SavedMyInfos SavedMyInfos;

	int stamina;
	int pStamina;
	DateTime staminaUpdatedTime;
	DateTime pStaminaUpdatedTime;
	int dungeonTicketCount;
	List<int> nationSkillLevels = new List<int>();
	List<int> dungeonRatings = new List<int>();
	HashSet<uint> book = new HashSet<uint>();
	List<CharInfo> characterList = new List<CharInfo>();
	List<DeckInfo> deckList = new List<DeckInfo>();
	List<EquipItem> equipItems = new List<EquipItem>();
	List<MaterialItem> materialItems = new List<MaterialItem>();
	Dictionary<uint, AllyInfo> allies = new Dictionary<uint, AllyInfo>();
	Dictionary<uint, CompletionInfo> completions = new Dictionary<uint, CompletionInfo>();
	Dictionary<uint, RebuyInfo> rebuyInfos = new Dictionary<uint, RebuyInfo>();
	Dictionary<ESpecialShopType, Hashtable> specialShops = new Dictionary<ESpecialShopType, Hashtable>();
	int selectedDeckKey;
	int openContentsByUserLevelFlag;

	/// <summary>
	/// Every number may come as a number or as its text; a missing key reads as 0, "" or false.
	/// </summary>
	public UserInfo(Hashtable result)
	{
		Key = Convert.ToUInt32(result["userKey"]);
		Nickname = Convert.ToString(result["nickname"]);
		UserType = Convert.ToInt32(result["userType"]);
		GameDBServerID = Convert.ToInt32(result["gameDBServerID"]);
		CountryCode = Convert.ToString(result["countryCode"]);
		Exp = Convert.ToInt32(result["exp"]);
		VipExp = Convert.ToInt32(result["vipExp"]);
		Cash = Convert.ToInt32(result["cash"]);
		Gold = Convert.ToInt32(result["gold"]);
		AllyPoint = Convert.ToInt32(result["allyPoint"]);
		SkullRing = Convert.ToInt32(result["skullRing"]);
		Trophy = Convert.ToInt32(result["trophy"]);
		Silver = Convert.ToInt32(result["silver"]);
		Gem = Convert.ToInt32(result["gem"]);
		EventMaterial = Convert.ToInt32(result["eventMaterial"]);
		MyCardCoin = Convert.ToInt32(result["myCardCoin"]);
		stamina = Convert.ToInt32(result["stamina"]);
		MaxStamina = Convert.ToInt32(result["maxStamina"]);
		staminaUpdatedTime = Convert.ToDateTime(result["staminaUpdateTime"], System.Globalization.CultureInfo.InvariantCulture);
		pStamina = Convert.ToInt32(result["pstamina"]);
		MaxPStamina = Convert.ToInt32(result["maxPStamina"]);
		pStaminaUpdatedTime = Convert.ToDateTime(result["pstaminaUpdateTime"], System.Globalization.CultureInfo.InvariantCulture);
		MaxCharacterInventoryCount = Convert.ToInt32(result["characterInventoryCount"]);
		MaxItemInventoryCount = Convert.ToInt32(result["itemInventoryCount"]);
		selectedDeckKey = Convert.ToInt32(result["selectedDeckKey"]);
		MaxDeckCount = Convert.ToInt32(result["maxDeckCount"]);
		MaxAllyCount = Convert.ToInt32(result["maxAllyCount"]);
		LastDungeonID = Convert.ToInt32(result["lastDungeonID"]);
		isCompleteTutorial = Convert.ToBoolean(result["isCompleteTutorial"]);
		isCompletedBootCamp = Convert.ToBoolean(result["isCompletedBootCamp"]);
		SelectedNation = Convert.ToInt32(result["selectedNation"]);
		Nations = Convert.ToInt32(result["nations"]);
		ArenaTitle = Convert.ToInt32(result["arenaTitle"]);
		GuildKey = Convert.ToInt32(result["guildKey"]);
		GuildAlert = Convert.ToInt32(result["guildAlert"]);
		Recommendation = Convert.ToInt32(result["recommendation"]);
		NationSkill = result;
		dungeonTicketCount = Convert.ToInt32(result["dungeonTicketCount"]);
		dungeonRatings = ToList(result["dungeonRatings"]);
		DungeonRetry = result["dungeonRetry"] as Hashtable ?? new Hashtable();
		Rebuy = Convert.ToString(result["rebuy"]);
		FacebookInviteTime = Convert.ToDateTime(result["facebookInviteTime"], System.Globalization.CultureInfo.InvariantCulture);
		Hashtable shops = result["specialShops"] as Hashtable;
		if (shops != null)
		{
			foreach (DictionaryEntry shop in shops)
			{
				specialShops[(ESpecialShopType)int.Parse(shop.Key.ToString())] = (Hashtable)shop.Value;
			}
		}
		SavedMyInfos = new SavedMyInfos(Nickname, ArenaTitle);
	}

	static List<int> ToList(object text)
	{
		return Convert.ToString(text).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
	}

	/// <summary>
	/// The sprite of the player's leader, the first character of the current deck.
	/// </summary>
	public static string Portrait
	{
		get
		{
			CharInfo leader = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfo(0);
			return leader == null ? string.Empty : leader.CharacterData.GetPORTRAIT_NAME();
		}
	}

	#region Level and goods
	public int Level
	{
		get { return GameHelper.GetUserLevel(Exp); }
	}

	public int VipLevel
	{
		get { return GameHelper.CalculateLevel((uint)EBalanceType.VIPLevel, VipExp); }
	}

	public int GetMaxVipLevelExp()
	{
		DataBalance balance = DataBalance.GetByID((uint)EBalanceType.VIPLevel);
		return balance.GetLEVEL(balance.GetLEVELCount() - 1);
	}

	public void SetCash(int cash) { Cash = cash; }
	public void SetGold(int gold) { Gold = gold; }
	public void SetAllyPoint(int allyPoint) { AllyPoint = allyPoint; }
	public void SetSkullRing(int skullRing) { SkullRing = skullRing; }
	public void SetTrophy(int trophy) { Trophy = trophy; }
	public void SetGem(int gem) { Gem = gem; }
	public void SetMyCardCoin(int myCardCoin) { MyCardCoin = myCardCoin; }

	public void SetGoldAndCash(int gold, int cash)
	{
		Gold = gold;
		Cash = cash;
	}

	/// <summary>
	/// Sets the goods of that EGoodsType, e.g. what a purchase's cost type has left.
	/// </summary>
	public void SetGoods(int goodsType, int value)
	{
		Hashtable data = new Hashtable();
		data["goodsType"] = (long)goodsType;
		data["goods"] = (long)value;
		GameHelper.SetMyGoods(data);
	}
	#endregion

	#region Stamina
	/// <summary>
	/// One point comes back every recharge seconds of server time while below max; the update time
	/// moves on by the points added, so a part of a period is kept.
	/// </summary>
	static void Recharge(ref int value, ref DateTime updatedTime, int max, string rechargeKey)
	{
		DateTime now = TimeHelper.GetServerCurrentTime();
		int seconds = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", rechargeKey);
		if (value >= max || seconds <= 0)
		{
			updatedTime = now;
			return;
		}
		int count = (int)((now - updatedTime).TotalSeconds / seconds);
		if (count > 0)
		{
			value = Math.Min(max, value + count);
			updatedTime = updatedTime.AddSeconds(count * seconds);
		}
	}

	static string RestTimeToFull(int value, DateTime updatedTime, int max, string rechargeKey)
	{
		int seconds = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", rechargeKey);
		TimeSpan rest = updatedTime.AddSeconds((max - value) * seconds) - TimeHelper.GetServerCurrentTime();
		return string.Format("{0:00}:{1:00}:{2:00}", (int)rest.TotalHours, rest.Minutes, rest.Seconds);
	}

	public int Stamina
	{
		get { Recharge(ref stamina, ref staminaUpdatedTime, MaxStamina, "staminaRecharge"); return stamina; }
		set { Recharge(ref stamina, ref staminaUpdatedTime, MaxStamina, "staminaRecharge"); stamina = value; Messenger.Broadcast("OnRefreshStaminaUI", MessengerMode.DONT_REQUIRE_LISTENER); }
	}

	public int PStamina
	{
		get { Recharge(ref pStamina, ref pStaminaUpdatedTime, MaxPStamina, "pstaminaRecharge"); return pStamina; }
		set { Recharge(ref pStamina, ref pStaminaUpdatedTime, MaxPStamina, "pstaminaRecharge"); pStamina = value; Messenger.Broadcast("OnRefreshPStaminaUI", MessengerMode.DONT_REQUIRE_LISTENER); }
	}

	public DateTime StaminaUpdatedTime { get { return staminaUpdatedTime; } }
	public DateTime PStaminaUpdatedTime { get { return pStaminaUpdatedTime; } }
	public bool IsStaminaFull { get { return Stamina >= MaxStamina; } }
	public bool IsPStaminaFull { get { return PStamina >= MaxPStamina; } }

	public string StaminaRestTimeToFull
	{
		get { return RestTimeToFull(Stamina, staminaUpdatedTime, MaxStamina, "staminaRecharge"); }
	}

	public string PStaminaRestTimeToFull
	{
		get { return RestTimeToFull(PStamina, pStaminaUpdatedTime, MaxPStamina, "pstaminaRecharge"); }
	}

	/// <summary>
	/// A bought recharge sets the new total and starts the period over; a present keeps it.
	/// </summary>
	public void RechargeStamina(int value)
	{
		Cash -= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "rechargeStamina");
		stamina = value;
		staminaUpdatedTime = TimeHelper.GetServerCurrentTime();
	}

	public void RechargePStamina(int value)
	{
		Cash -= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "rechargeStamina");
		pStamina = value;
		pStaminaUpdatedTime = TimeHelper.GetServerCurrentTime();
	}

	public void RechargeStaminaByPresent(int value) { Stamina = value; }
	public void RechargePStaminaByPresent(int value) { PStamina = value; }
	#endregion

	#region Characters
	public List<CharInfo> characterListRef
	{
		get { return characterList; }
	}

	/// <summary>
	/// CharacterService.getMyCharacters' rows.
	/// </summary>
	public void SettingCharacterInfos(ArrayList rows)
	{
		characterList.Clear();
		foreach (Hashtable row in rows)
		{
			CharInfo charInfo = new CharInfo(uint.Parse(row["characterKey"].ToString()), 0);
			GameHelper.SetCharInfoByHashtable(charInfo, row);
			charInfo.isNew = Convert.ToString(row["isNew"]) == "1";
			characterList.Add(charInfo);
		}
		CharInfo.newLableCount = characterList.Count(c => c.isNew);
	}

	/// <summary>
	/// CollectionBookService.getMyCollectionBook: every character id the player ever owned.
	/// </summary>
	public void SettingBook(Hashtable result)
	{
		book = new HashSet<uint>(ToList(result["characterIDs"]).Select(id => (uint)id));
	}

	/// <summary>
	/// Whether the player owns the character now, or (inBook) ever did.
	/// </summary>
	public bool IsExistCharacter(DataActor actor, bool inBook)
	{
		if (actor == null)
			return false;
		return inBook ? book.Contains(actor.GetID()) : characterList.Exists(c => c.ID == actor.GetID());
	}

	public CharInfo GetCharInfoByKey(uint key)
	{
		return characterList.Find(c => c.Key == key);
	}

	public int GetCharInfoCount()
	{
		return characterList.Count;
	}

	public CharInfo AddNewCharInfo(uint key, uint id)
	{
		CharInfo charInfo = new CharInfo(key, id);
		charInfo.CreateDate = TimeHelper.GetServerCurrentTime();
		charInfo.isNew = true;
		characterList.Add(charInfo);
		book.Add(id);
		++CharInfo.newLableCount;
		return charInfo;
	}

	/// <summary>
	/// The character leaves the list and every deck slot it held.
	/// </summary>
	public void RemoveCharInfo(CharInfo charInfo)
	{
		characterList.Remove(charInfo);
		foreach (DeckInfo deck in deckList)
		{
			CharInfo[] slots = deck.GetCharInfos();
			for (int i = 0; i < slots.Length; ++i)
			{
				if (slots[i] == charInfo)
					slots[i] = null;
			}
		}
	}

	public void RemoveCharInfoByKey(uint key)
	{
		CharInfo charInfo = GetCharInfoByKey(key);
		if (charInfo != null)
		{
			RemoveCharInfo(charInfo);
		}
	}

	public void ClearCharNewFlag()
	{
		characterList.ForEach(c => c.isNew = false);
		CharInfo.newLableCount = 0;
	}

	/// <summary>
	/// The character (by data id) reached its master reward; nothing in the client reads a master
	/// mark, so none is kept.
	/// </summary>
	public void SetCharacterMaster(uint id)
	{
	}

	public bool isEnoughCharacterInventory()
	{
		return characterList.Count < MaxCharacterInventoryCount;
	}

	/// <summary>
	/// count is the slots the purchase adds, for prices.buyCharacterInventoryCount cash.
	/// </summary>
	public void BuyCharacterInventory(int count)
	{
		MaxCharacterInventoryCount += count;
		Cash -= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "buyCharacterInventoryCount");
	}
	#endregion

	#region Decks
	/// <summary>
	/// DeckService.getMyDecks' rows; slots are character keys, 0 for an empty one.
	/// </summary>
	public void SettingDeckInfos(ArrayList rows)
	{
		deckList.Clear();
		foreach (Hashtable row in rows)
		{
			DeckInfo deck = new DeckInfo(uint.Parse(row["deckKey"].ToString()));
			List<int> slots = ToList(row["slots"]);
			for (int i = 0; i < slots.Count && i < deck.GetCharInfos().Length; ++i)
			{
				deck.GetCharInfos()[i] = GetCharInfoByKey((uint)slots[i]);
			}
			if (deck.Key == selectedDeckKey)
			{
				DeckIndex = deckList.Count;
			}
			deckList.Add(deck);
		}
	}

	public int MaxCurrentDeckCount
	{
		get { return deckList.Count; }
	}

	public DeckInfo GetCurrentDeckInfo()
	{
		return GetCurrentDeckInfo(DeckIndex);
	}

	public DeckInfo GetCurrentDeckInfo(int index)
	{
		return index >= 0 && index < deckList.Count ? deckList[index] : null;
	}

	/// <summary>
	/// One more (empty) deck, for prices.buyDeckCount cash.
	/// </summary>
	public void BuyDeck(uint deckKey)
	{
		deckList.Add(new DeckInfo(deckKey));
		MaxDeckCount++;
		Cash -= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "buyDeckCount");
	}

	public DeckInfo GetDeckIncludeCharacter(CharInfo charInfo)
	{
		return deckList.Find(d => Array.IndexOf(d.GetCharInfos(), charInfo) >= 0);
	}

	public bool IsSettingDeck(CharInfo charInfo)
	{
		return GetDeckIncludeCharacter(charInfo) != null;
	}
	#endregion

	#region Items
	/// <summary>
	/// ItemService.getMyItems' equipItems rows.
	/// </summary>
	public void SettingEquipItems(ArrayList rows)
	{
		equipItems.Clear();
		foreach (Hashtable row in rows)
		{
			EquipItem item = new EquipItem(row);
			equipItems.Add(item.GetTYPE() < (uint)EEquipItemType.Ruby ? item : new JewelItem(item.key, item.id, item.bundleCount));
		}
	}

	/// <summary>
	/// A jewel (an equipment row of a jewel type) is kept as a JewelItem.
	/// </summary>
	static EquipItem NewEquipItem(uint key, uint id, int count)
	{
		return DataEquipment.GetByID(id).GetTYPE() < (uint)EEquipItemType.Ruby ? new EquipItem(key, id, count) : new JewelItem(key, id, count);
	}

	/// <summary>
	/// ItemService.getMyItems' materials rows.
	/// </summary>
	public void SettingMaterialItems(ArrayList rows)
	{
		materialItems.Clear();
		foreach (Hashtable row in rows)
		{
			materialItems.Add(new MaterialItem(uint.Parse(row["materialKey"].ToString()), uint.Parse(row["materialID"].ToString()), int.Parse(row["count"].ToString())));
		}
	}

	public bool isEnoughItemInventory()
	{
		return equipItems.Count + materialItems.Count < MaxItemInventoryCount;
	}

	/// <summary>
	/// Null when the player already holds an item of that key.
	/// </summary>
	public EquipItem AddNewEquipItem(uint key, uint id, int count)
	{
		if (equipItems.Exists(e => e.key == key))
			return null;

		EquipItem item = NewEquipItem(key, id, count);
		equipItems.Add(item);
		++InvenItem.newCount;
		return item;
	}

	/// <summary>
	/// Materials of one id make one bundle, so a new one adds to the bundle held.
	/// </summary>
	public void AddNewMaterialItem(uint key, uint id, int count)
	{
		MaterialItem item = GetMaterialItemByID(id);
		UpsertMaterialItem(key, id, (item == null ? 0 : item.bundleCount) + count);
		++InvenItem.newCount;
	}

	public MaterialItem GetMaterialItemByID(uint id)
	{
		return materialItems.Find(m => m.id == id);
	}

	/// <summary>
	/// Sets the count of the item of that key (or, with key 0, of that id); 0 removes it.
	/// </summary>
	public void UpsertItem(uint key, uint id, int count)
	{
		if (GameHelper.GetGoodsTypeByID(id) == EGoodsType.Equipment)
		{
			UpsertEquipItem(key, id, count);
		}
		else
		{
			UpsertMaterialItem(key, id, count);
		}
	}

	public void UpsertMaterialItem(uint key, uint id, int count)
	{
		MaterialItem item = GetMaterialItemByID(id);
		if (count <= 0)
		{
			materialItems.Remove(item);
		}
		else if (item == null)
		{
			materialItems.Add(new MaterialItem(key, id, count));
		}
		else
		{
			item.bundleCount = count;
		}
	}

	public void UpsertEquipItem(uint key, uint id, int count)
	{
		EquipItem item = equipItems.Find(e => e.key == key);
		if (count <= 0)
		{
			equipItems.Remove(item);
		}
		else if (item == null)
		{
			equipItems.Add(NewEquipItem(key, id, count));
		}
		else
		{
			item.bundleCount = count;
		}
	}

	/// <summary>
	/// The item of that key, worn by that character or lying free.
	/// </summary>
	public EquipItem GetEquipItem(uint equipKey, uint charKey)
	{
		return equipItems.Find(e => e.key == equipKey && (e.characterKey == charKey || e.characterKey == 0));
	}

	public EquipItem GetEquipItemByCharacterKey(uint charKey, int slotNo)
	{
		return equipItems.Find(e => e.characterKey == charKey && e.SlotNo == slotNo);
	}

	public EquipItem GetEquipItemByCharacterKey(uint charKey, EEquipItemType type)
	{
		return GetEquipItemByCharacterKey(charKey, type - EEquipItemType.Weapon);
	}

	public List<InvenItem> GetMaterialItemListByType(EMaterialType type)
	{
		return materialItems.Where(m => m.GetTYPE() == (uint)type).Cast<InvenItem>().ToList();
	}

	/// <summary>
	/// The equipment that no character wears; jewels are not equipment (GetJewelItemList).
	/// </summary>
	public IEnumerable<InvenItem> GetDontEquipedItemList()
	{
		return equipItems.Where(e => e.characterKey == 0 && !e.isJewel).Cast<InvenItem>();
	}

	public IEnumerable<JewelItem> GetJewelItemList()
	{
		return equipItems.OfType<JewelItem>();
	}

	public int GetDungeonTicketCount()
	{
		return dungeonTicketCount;
	}

	public void SetDungeonTicketCount(int count)
	{
		dungeonTicketCount = count;
	}
	#endregion

	#region Allies
	/// <summary>
	/// AllyService.getMyAllies' rows.
	/// </summary>
	public void SettingAllies(ArrayList rows)
	{
		foreach (Hashtable row in rows)
		{
			AddAlly(new AllyInfo(row, AllyInfo.AllyType.NORMAL));
		}
		AllyInfo.newLableCount = GetRequestAllyList(EAllyStateType.WaittingForAccept).Count;
		AllyReceiveTime = TimeHelper.GetServerCurrentTime();
	}

	/// <summary>
	/// The recommended players (mercenaries) replace the last ones; known users stay as they are.
	/// </summary>
	public void SettingRecommendPlayer(ArrayList rows)
	{
		foreach (AllyInfo ally in allies.Values.Where(a => a.AllyInfoType == AllyInfo.AllyType.RECOMMEND).ToList())
		{
			allies.Remove(ally.Key);
		}
		foreach (Hashtable row in rows)
		{
			AllyInfo ally = new AllyInfo(row, AllyInfo.AllyType.RECOMMEND);
			if (!allies.ContainsKey(ally.Key))
			{
				AddAlly(ally);
			}
		}
	}

	public void AddAlly(AllyInfo ally)
	{
		allies[ally.Key] = ally;
	}

	public void ClearAllyInfo()
	{
		allies.Clear();
	}

	public AllyInfo GetAlly(uint key)
	{
		AllyInfo ally;
		allies.TryGetValue(key, out ally);
		return ally;
	}

	public AllyInfo GetAllyByAccountKey(uint accountKey)
	{
		return allies.Values.FirstOrDefault(a => a.AccountKey == accountKey);
	}

	public AllyInfo GetAllyByNickName(string nickname)
	{
		return allies.Values.FirstOrDefault(a => a.Nickname == nickname);
	}

	public List<AllyInfo> GetMyAllyList()
	{
		return GetRequestAllyList(EAllyStateType.Allied);
	}

	public List<uint> GetMyAllyKeys()
	{
		return GetMyAllyList().Select(a => a.Key).ToList();
	}

	public List<AllyInfo> GetRequestAllyList(EAllyStateType state = EAllyStateType.Request)
	{
		return allies.Values.Where(a => a.State == state).ToList();
	}

	/// <summary>
	/// Allies and recommended players, higher arena title first, then the longest since played
	/// together. A new list each time.
	/// </summary>
	public List<KeyValuePair<uint, AllyInfo>> sortedAllyListByTitleAndWithPlay
	{
		get
		{
			return allies.Where(a => a.Value.State == EAllyStateType.Allied || a.Value.AllyInfoType == AllyInfo.AllyType.RECOMMEND)
				.OrderByDescending(a => a.Value.arenaTitle).ThenBy(a => a.Value.LastWithPlayTime).ToList();
		}
	}

	public List<KeyValuePair<uint, AllyInfo>> sortedAllyListByLastWithPlayTime
	{
		get { return allies.Where(a => a.Value.State == EAllyStateType.Allied).OrderBy(a => a.Value.LastWithPlayTime).ToList(); }
	}

	/// <summary>
	/// The allies who have already cleared that dungeon.
	/// </summary>
	public void StageClearAlly(uint dungeonID, out List<AllyInfo> list)
	{
		list = GetMyAllyList().FindAll(a => a.LastDungeonID > dungeonID);
	}
	#endregion

	#region Nations
	public bool HaveNation(ENation nation)
	{
		return (Nations & (1 << (int)nation)) != 0;
	}

	/// <summary>
	/// The nation skill levels as the servers send them (nationSkillUserLevel, and
	/// nationSkillLevels "l0,l1,..").
	/// </summary>
	public Hashtable NationSkill
	{
		get
		{
			Hashtable nationSkill = new Hashtable();
			nationSkill["nationSkillUserLevel"] = (long)NationSkillUserLevel;
			nationSkill["nationSkillLevels"] = string.Join(",", nationSkillLevels);
			return nationSkill;
		}
		set
		{
			NationSkillUserLevel = Convert.ToInt32(value["nationSkillUserLevel"]);
			nationSkillLevels = ToList(value["nationSkillLevels"]);
		}
	}

	public int GetNationSkillLevelByIndex(int index)
	{
		return index < nationSkillLevels.Count ? nationSkillLevels[index] : 0;
	}

	public void SetNationSkillLevelByIndex(int index, int level)
	{
		while (nationSkillLevels.Count <= index)
		{
			nationSkillLevels.Add(0);
		}
		nationSkillLevels[index] = level;
	}
	#endregion

	#region Completions
	/// <summary>
	/// CompletionService.getMyCompletions' completions rows.
	/// </summary>
	public void SetCompletionByRows(Hashtable result)
	{
		completions.Clear();
		foreach (Hashtable row in (ArrayList)result["completions"])
		{
			CompletionInfo info = new CompletionInfo(row);
			completions[info.id] = info;
		}
	}

	public CompletionInfo GetCompletion(uint id)
	{
		CompletionInfo info;
		completions.TryGetValue(id, out info);
		return info;
	}

	public List<CompletionInfo> GetCompletionByCategory(uint category)
	{
		return completions.Values.Where(c => c.category == category).ToList();
	}

	/// <summary>
	/// A server event from the chat server: its contents (JSON) hold the completion, eventKey its
	/// key.
	/// </summary>
	public void AddCompletion(Hashtable data)
	{
		Hashtable contents = (Hashtable)MiniJSON.jsonDecode(data["contents"].ToString());
		contents["completionID"] = data["eventKey"];
		contents["completionKey"] = data["eventKey"];
		CompletionInfo info = new CompletionInfo(contents);
		completions[info.id] = info;
	}

	/// <summary>
	/// A shop event, listed with the events.
	/// </summary>
	public void AddCompletionByShop(Hashtable data)
	{
		AddCompletion(data);
		GetCompletion(Convert.ToUInt32(data["eventKey"])).category = (uint)ECompletionCategory.Event;
	}

	public void completeCompletion(uint id)
	{
		CompletionInfo info = GetCompletion(id);
		info.count = info.maxCount;
		info.rewardState = (int)EMissionState.Acceptable;
	}
	#endregion

	#region Dungeons and contents
	/// <summary>
	/// A content opens once the dungeon it waits for is cleared; when it is not, showMessage tells
	/// the player so.
	/// </summary>
	public bool IsEnterContentByLastDungeon(EContentsByLastDungeon contents, bool showMessage = true)
	{
		DataDungeon dungeon = DataDungeon.GetByEnumID(GameHelper.GetDungeonEnumIDByOpenContent(contents));
		bool isOpen = dungeon != null && LastDungeonID > dungeon.GetID();
		if (!isOpen && showMessage)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_LOCK_DUNGEON", "CONFIRM");
		}
		return isOpen;
	}

	/// <summary>
	/// Contents already open at login count as announced, so only newly opened ones get a notice.
	/// </summary>
	public void InitializeOpenContentsFlag()
	{
		LastDungeonContentsOpenFlag = 0;
		for (int i = 0; i < 32; ++i)
		{
			if (IsEnterContentByLastDungeon((EContentsByLastDungeon)i, false))
			{
				LastDungeonContentsOpenFlag |= 1 << i;
			}
		}
		openContentsByUserLevelFlag = IsOpenHeroTournament() ? 1 << (int)EContentsByUserLevel.HeroTournament : 0;
	}

	bool IsOpenHeroTournament()
	{
		return Level >= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "heroTournamentLimitUserLevel");
	}

	/// <summary>
	/// Announces the contents that the player's level has opened since the last check.
	/// </summary>
	public void RefreshOpenContentsByUserLevelFlag()
	{
		int flag = 1 << (int)EContentsByUserLevel.HeroTournament;
		if ((openContentsByUserLevelFlag & flag) == 0 && IsOpenHeroTournament())
		{
			openContentsByUserLevelFlag |= flag;
			Messenger<string>.Broadcast("OnPushNotice", Localization.instance.Get("UI_LABEL_OPEN_NOTICE_" + EContentsByUserLevel.HeroTournament), MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	Hashtable GetDungeonRetry(int battleAreaID)
	{
		return DungeonRetry[battleAreaID.ToString()] as Hashtable ?? new Hashtable();
	}

	public int GetDungeonEnterCount(int battleAreaID)
	{
		return Convert.ToInt32(GetDungeonRetry(battleAreaID)["enterCount"]);
	}

	public int GetDungeonEnterResetCount(int battleAreaID)
	{
		return Convert.ToInt32(GetDungeonRetry(battleAreaID)["resetCount"]);
	}

	/// <summary>
	/// Best star rating of a normal dungeon, by its index (GameHelper.GetNormalDungeonIndex).
	/// </summary>
	public int GetDungeonRating(int index)
	{
		return index >= 0 && index < dungeonRatings.Count ? dungeonRatings[index] : 0;
	}

	public void SetDungeonRating(int index, int rating)
	{
		while (dungeonRatings.Count <= index)
		{
			dungeonRatings.Add(0);
		}
		dungeonRatings[index] = rating;
	}

	/// <summary>
	/// The lowest rating among the area's normal dungeons.
	/// </summary>
	public int GetDungeonAreaRating(uint areaID)
	{
		List<int> ratings = GameHelper.GetDungeonByBattleAreaID(areaID).Where(d => GameHelper.IsNormalDungeon(d.Key))
			.Select(d => GetDungeonRating(GameHelper.GetNormalDungeonIndex(d.Key))).ToList();
		return ratings.Count == 0 ? 0 : ratings.Min();
	}
	#endregion

	#region Shops and events
	public bool haveHeroEvent
	{
		get { return heroEventID > 0; }
	}

	/// <summary>
	/// The server's rebuy record, "shopID,rebuyCount,expiredTime,rewardExpiredTime;..".
	/// </summary>
	public string Rebuy
	{
		set
		{
			rebuyInfos.Clear();
			foreach (string entry in value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] fields = entry.Split(',');
				RebuyInfo info = new RebuyInfo();
				info.rebuyCount = int.Parse(fields[1]);
				if (fields[2].Length > 0)
				{
					info.expiredTime = fields[2];
					info._expiredTime = DateTime.Parse(fields[2]);
				}
				info.rewardExpiredTime = fields.Length > 3 && fields[3].Length > 0 ? fields[3] : null;
				rebuyInfos[uint.Parse(fields[0])] = info;
			}
		}
	}

	/// <summary>
	/// Never null: an item not bought yet gives a fresh record.
	/// </summary>
	public RebuyInfo GetRebuyLocalInfo(uint shopID)
	{
		RebuyInfo info;
		return rebuyInfos.TryGetValue(shopID, out info) ? info : new RebuyInfo();
	}

	public void SetRebuyLocalInfo(uint shopID, RebuyInfo info)
	{
		rebuyInfos[shopID] = info;
	}

	/// <summary>
	/// The daily reset of the rebuy counts.
	/// </summary>
	public void CountInitRebuyLocalInfo()
	{
		foreach (RebuyInfo info in rebuyInfos.Values)
		{
			info.rebuyCount = 0;
		}
	}

	/// <summary>
	/// The monthly pass bought from that shop item, or null.
	/// </summary>
	public MonthlyInfo GetMonthlyInfo(uint shopID)
	{
		RebuyInfo info = GetRebuyLocalInfo(shopID);
		return string.IsNullOrEmpty(info.rewardExpiredTime) ? null : new MonthlyInfo(shopID, info.rewardExpiredTime);
	}

	public Hashtable GetSpecialShop(ESpecialShopType type)
	{
		Hashtable shop;
		specialShops.TryGetValue(type, out shop);
		return shop;
	}

	public void SetSpecialShop(ESpecialShopType type, Hashtable shop)
	{
		specialShops[type] = shop;
	}

	public void SettingFacebookInviteTime()
	{
		FacebookInviteTime = TimeHelper.GetServerCurrentTime();
	}
	#endregion
}
