using System;
using System.Collections;

/// <summary>
/// One mission, achievement or event of the player and how far it has come. A row of a data
/// completion carries only its progress; a server event (no data row) carries everything.
/// </summary>
public class CompletionInfo
{
	public uint id;
	public uint key;
	public uint category;
	public uint termType;
	public int type;
	public int count;
	public int maxCount;
	public int rewardState;
	public EGoodsType rewardType;
	public string rewardValue;
	public int rewardUserExp;
	public string title;
	public string desc;
	public DataCompletion dataCompletion;

	public CompletionInfo(Hashtable row)
	{
		id = Convert.ToUInt32(row["completionID"]);
		key = Convert.ToUInt32(row["completionKey"]);
		count = Convert.ToInt32(row["count"]);
		rewardState = Convert.ToInt32(row["rewardState"]);
		rewardUserExp = Convert.ToInt32(row["rewardUserExp"]);
		dataCompletion = DataCompletion.GetByID(id);
		if (dataCompletion != null)
		{
			category = dataCompletion.GetCATEGORY();
			termType = dataCompletion.GetTERM_TYPE();
			type = (int)dataCompletion.GetTYPE();
			maxCount = dataCompletion.GetCOUNT();
			rewardType = (EGoodsType)dataCompletion.GetREWARD_TYPE();
			rewardValue = dataCompletion.GetREWARD_VALUE();
			title = dataCompletion.GetNAME();
			desc = dataCompletion.GetDESC();
		}
		else
		{
			category = Convert.ToUInt32(row["category"]);
			termType = Convert.ToUInt32(row["termType"]);
			type = Convert.ToInt32(row["type"]);
			maxCount = Convert.ToInt32(row["maxCount"]);
			rewardType = (EGoodsType)Convert.ToInt32(row["rewardType"]);
			rewardValue = Convert.ToString(row["rewardValue"]);
			title = Convert.ToString(row["title"]);
			desc = Convert.ToString(row["desc"]);
		}
	}

	/// <summary>
	/// A tutorial mission: a data row with an id up to 1100000, the ids CompletionHelper's tutorial pass counts.
	/// </summary>
	public static bool IsTutorial(uint id)
	{
		DataCompletion data = DataCompletion.GetByID(id);
		return data != null && id <= 1100000u;
	}

	/// <summary>
	/// The count the server reached; at maxCount the mission can be accepted.
	/// </summary>
	public void updateCompletion(uint key, int count)
	{
		this.key = key;
		this.count = count;
		if (count >= maxCount && rewardState == (int)EMissionState.NotCompleted)
		{
			rewardState = (int)EMissionState.Acceptable;
		}
	}
}
