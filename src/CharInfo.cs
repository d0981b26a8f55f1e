using System;
using System.Collections.Generic;

/// <summary>
/// One character the player (or an ally or an arena enemy) owns.
/// </summary>
public class CharInfo
{
	/// <summary>
	/// Characters gained since the unit screen was last opened; the bottom menu shows it as a badge.
	/// </summary>
	public static int newLableCount = 0;

	public uint Key;
	public uint ID;
	public int Exp;
	public int LvEnchant;
	public float EnchantPoint;
	public int ultimate;
	/// <summary>
	/// One digit per skill, e.g. "01000000".
	/// </summary>
	public string SkillLevel = string.Empty;
	/// <summary>
	/// One digit per extension slot, 1 when open, e.g. "100".
	/// </summary>
	public string OpenEquipmentSlot = string.Empty;
	public int SelectedDeckKey;
	public DateTime CreateDate;
	public bool isNew;
	/// <summary>
	/// The equipment of a character that is not the player's (an ally's or an enemy's).
	/// </summary>
	public List<EquipItem> equipList = new List<EquipItem>();

	public CharInfo(uint key, uint id)
	{
		Key = key;
		ID = id;
	}

	public CharInfo(CharInfo other)
	{
		Key = other.Key;
		ID = other.ID;
		Exp = other.Exp;
		LvEnchant = other.LvEnchant;
		EnchantPoint = other.EnchantPoint;
		ultimate = other.ultimate;
		SkillLevel = other.SkillLevel;
		OpenEquipmentSlot = other.OpenEquipmentSlot;
		SelectedDeckKey = other.SelectedDeckKey;
		CreateDate = other.CreateDate;
		equipList = new List<EquipItem>(other.equipList);
	}

	public DataActor CharacterData
	{
		get { return DataActor.GetByID(ID); }
	}

	public string Name
	{
		get { return CharacterData.GetNAME(); }
	}

	/// <summary>
	/// Follows Exp through the actor's exp table; setting it moves Exp to the start of that level.
	/// </summary>
	public int Level
	{
		get { return GameHelper.GetCharacterLevel(ID, Exp); }
		set { Exp = GameHelper.GetCharacterExpByLevel(ID, value); }
	}

	public bool IsMaxLevel
	{
		get { return Level >= CharacterData.GetMAX_LEVEL(); }
	}

	public bool IsMaxEnchant
	{
		get { return LvEnchant >= GameHelper.GameExtraInfoFromArrayList<int>("maxes", "characterEnchantCountByGrade", CharacterData.GetGRADE()); }
	}

	public EGrade GetGrade()
	{
		return (EGrade)CharacterData.GetGRADE();
	}

	public bool IsOpenEquipmentSlot(int slot)
	{
		return slot >= 0 && slot < OpenEquipmentSlot.Length && OpenEquipmentSlot[slot] == '1';
	}

	/// <summary>
	/// An equip row (ItemService reply) of this character's equipment.
	/// </summary>
	public void SetEquipItem(System.Collections.Hashtable row)
	{
		EquipItem item = new EquipItem(row);
		equipList.RemoveAll(e => e.SlotNo == item.SlotNo);
		equipList.Add(item);
	}

	public EquipItem GetEquipItemBySlotNo(int slotNo)
	{
		EquipItem item = equipList.Find(e => e.SlotNo == slotNo);
		if (item == null && Root.Instance.UserInfo != null)
		{
			item = Root.Instance.UserInfo.GetEquipItemByCharacterKey(Key, slotNo);
		}
		return item;
	}

	public EquipItem GetEquipItemByKey(uint equipKey)
	{
		EquipItem item = equipList.Find(e => e.key == equipKey);
		if (item == null && Root.Instance.UserInfo != null)
		{
			item = Root.Instance.UserInfo.GetEquipItem(equipKey, Key);
		}
		return item;
	}

	public int GetAttackPower()
	{
		return (int)StatHelper.damagePerSecond(this, true, true);
	}

	public int GetTotalAttackPower(int nationSkillPower)
	{
		return GetAttackPower() + nationSkillPower;
	}
}
