using System.Collections;
using System.Linq;

/// <summary>
/// The arena match being played: both sides and the enemy's characters.
/// </summary>
public class ArenaInfo
{
	public ArenaUserInfo myUserInfo;
	public ArenaUserInfo enemyUserInfo;
	public uint enemyKey;
	public bool isFriendship;
	public int addPoint;
	public CharInfo[] enemyInfos = new CharInfo[5];
	/// <summary>
	/// The enemy's nation skill levels (nationSkillUserLevel, nationSkillLevels).
	/// </summary>
	public Hashtable NationSkill;

	public void Reset()
	{
		enemyUserInfo = null;
		enemyKey = 0;
		isFriendship = false;
		addPoint = 0;
		enemyInfos = new CharInfo[5];
		NationSkill = null;
	}

	public CharInfo GetEnemyInfo(int index)
	{
		return enemyInfos[index];
	}

	public void SetEnemyInfo(CharInfo charInfo, int index)
	{
		enemyInfos[index] = charInfo;
	}

	/// <summary>
	/// Equip rows of the enemy's characters, each given to the character wearing it.
	/// </summary>
	public void SetEnemyEquipItems(ArrayList rows)
	{
		foreach (Hashtable row in rows)
		{
			CharInfo charInfo = enemyInfos.FirstOrDefault(c => c != null && c.Key.ToString() == row["characterKey"].ToString());
			if (charInfo != null)
			{
				charInfo.SetEquipItem(row);
			}
		}
	}

	/// <summary>
	/// Each level of the enemy's nation skills adds one to his characters' power.
	/// </summary>
	public int GetEnemyNationSkillAttackPower()
	{
		return NationSkill == null ? 0 : System.Convert.ToString(NationSkill["nationSkillLevels"]).Split(',').Where(l => l.Length > 0).Sum(int.Parse);
	}
}
