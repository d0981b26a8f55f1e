using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle of a scene: the player's actors against the enemy's, fought while the scene lets it
/// play, until one side has no actor left. Plain: each frame each side deals its summed attack to
/// the other side's front actor; no skills, moves, waves or targeting.
/// </summary>
public class BattleSystem : MonoBehaviour
{
	public static BattleSystem Instance { get; private set; }

	public bool IsPlayableBattle;
	public bool IsPauseBattle;

	/// <summary>
	/// The id of every monster killed so far, once per kill.
	/// </summary>
	public List<uint> monsterIDList = new List<uint>();

	protected List<BattleActor> allyActors = new List<BattleActor>();
	protected List<BattleActor> enemyActors = new List<BattleActor>();

	protected GameObject battleGround;
	protected bool isFinished;

	float battlePlayTime;
	float battleTimeScale = 1f;

	public float BattlePlayTime
	{
		get { return battlePlayTime; }
	}

	/// <summary>
	/// The player's actors that have fallen.
	/// </summary>
	public int DeadAllyCount
	{
		get { return allyActors.FindAll(a => !a.IsAlive).Count; }
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// The dungeon's battleground, the current deck and the summoned ally's leader against the
	/// dungeon's monsters and boss, then the nation and party skills.
	/// </summary>
	public IEnumerator CreateBattleSystem(uint dungeonID, AllyInfo allyInfo = null)
	{
		DataDungeon data = DataDungeon.GetByID(dungeonID);
		if (data == null)
		{
			Debug.LogError("BattleSystem::CreateBattleSystem() no dungeon " + dungeonID);
			yield break;
		}

		battlePlayTime = 0f;
		monsterIDList.Clear();
		RemoveAllActors();
		SpawnBattleGround(data.GetBATTLEGROUND_PREFAB_NAME());
		yield return null;

		AddParty(Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos(), false);
		if (allyInfo != null && allyInfo.GetMainCharInfo() != null)
		{
			AddActor(allyInfo.GetMainCharInfo(), false);
			allyInfo.IsSummonAlly = true;
		}

		List<uint> monsterIDs = new List<uint>();
		if (data.GetDROP_MONSTER_GROUP_ID() != null)
			monsterIDs.AddRange(GameHelper.GetMonstersByDungeonID(dungeonID, false).Keys);
		if (data.GetDUNGEON_BOSS_MONSTER_ID() != null && !monsterIDs.Contains(data.GetDUNGEON_BOSS_MONSTER_ID().GetID()))
			monsterIDs.Add(data.GetDUNGEON_BOSS_MONSTER_ID().GetID());

		foreach (uint id in monsterIDs)
			AddActor(new CharInfo(0, id), true);

		SetNationAndPartySkills();
		yield return null;
	}

	protected void AddActor(CharInfo charInfo, bool isEnemy)
	{
		if (charInfo.CharacterData == null)
		{
			Debug.LogError("BattleSystem::AddActor() no actor " + charInfo.ID);
			return;
		}
		(isEnemy ? enemyActors : allyActors).Add(new BattleActor(charInfo, isEnemy, gameObject));
	}

	/// <summary>
	/// The characters of a party's slots; an empty slot (null) adds nothing.
	/// </summary>
	protected void AddParty(CharInfo[] charInfos, bool isEnemy)
	{
		foreach (CharInfo charInfo in charInfos)
		{
			if (charInfo != null)
				AddActor(charInfo, isEnemy);
		}
	}

	public void RemoveAllActors()
	{
		foreach (BattleActor actor in allyActors)
			actor.Destroy();
		foreach (BattleActor actor in enemyActors)
			actor.Destroy();

		allyActors.Clear();
		enemyActors.Clear();
		isFinished = false;
	}

	protected void SpawnBattleGround(string name)
	{
		if (battleGround != null)
			Destroy(battleGround);

		battleGround = ResourceHelper.Load("Prefab/BattleGround/" + name, true) as GameObject;
		if (battleGround != null)
			battleGround.transform.parent = transform;
	}

	/// <summary>
	/// The nation's buff skill and the allies' party skill each raise the allies' attack by their
	/// first value in percent.
	/// </summary>
	public void SetNationAndPartySkills()
	{
		uint nationSkillID = GameHelper.GetBuffSkillID((ENation)Root.Instance.UserInfo.SelectedNation);
		uint partySkillID = GameHelper.GetAppliedPartySkillIDByBattleActorList(allyActors);

		float rate = 1f + (GetSkillValue(nationSkillID) + GetSkillValue(partySkillID)) / 100f;
		foreach (BattleActor actor in allyActors)
			actor.attackRate = rate;
	}

	static float GetSkillValue(uint skillID)
	{
		DataSkill data = DataSkill.GetByID(skillID);
		float value;
		return (data != null && float.TryParse(data.GetVALUE_DESC(0), out value)) ? value : 0f;
	}

	public void ForceChangeStateAll(string state)
	{
		foreach (BattleActor actor in allyActors)
			actor.ChangeState(state);
		foreach (BattleActor actor in enemyActors)
			actor.ChangeState(state);
	}

	public void OnReadyBattleActors()
	{
		ChangeStateAlive("Ready");
	}

	public void OnStartBattleActors()
	{
		ChangeStateAlive("Battle");
	}

	void ChangeStateAlive(string state)
	{
		foreach (BattleActor actor in allyActors)
		{
			if (actor.IsAlive)
				actor.ChangeState(state);
		}
		foreach (BattleActor actor in enemyActors)
		{
			if (actor.IsAlive)
				actor.ChangeState(state);
		}
	}

	/// <summary>
	/// Remembers the speed in use, so RestoreBattleTimeScale can go back to it.
	/// </summary>
	public void PauseTimeScale()
	{
		if (Time.timeScale > 0f)
			battleTimeScale = Time.timeScale;

		Time.timeScale = 0f;
	}

	public void RestoreBattleTimeScale()
	{
		Time.timeScale = battleTimeScale;
	}

	public void SetDefaultTimeScale()
	{
		battleTimeScale = 1f;
		Time.timeScale = 1f;
	}

	void Update()
	{
		if (!IsPlayableBattle || IsPauseBattle || isFinished || allyActors.Count + enemyActors.Count == 0)
			return;

		battlePlayTime += Time.deltaTime;

		float allyDamage = GetAttack(allyActors) * Time.deltaTime;
		float enemyDamage = GetAttack(enemyActors) * Time.deltaTime;
		Hit(enemyActors.Find(a => a.IsAlive), allyDamage);
		Hit(allyActors.Find(a => a.IsAlive), enemyDamage);

		// Both sides falling in the same frame counts as a win.
		if (!enemyActors.Exists(a => a.IsAlive))
			FinishBattle(EBattleResultType.Win);
		else if (!allyActors.Exists(a => a.IsAlive))
			FinishBattle(EBattleResultType.Lose);
	}

	static float GetAttack(List<BattleActor> actors)
	{
		float attack = 0f;
		foreach (BattleActor actor in actors)
		{
			if (!actor.IsAlive)
				continue;

			// A later round starts from Ready without OnStartBattleActors.
			if (actor.state != "Battle")
				actor.ChangeState("Battle");

			attack += actor.attack * actor.attackRate;
		}
		return attack;
	}

	protected void Hit(BattleActor target, float damage)
	{
		if (target == null || !target.IsAlive)
			return;

		target.Damage(damage);
		if (!target.IsAlive && target.isEnemy)
			monsterIDList.Add(target.actorData.GetID());
	}

	void FinishBattle(EBattleResultType result)
	{
		isFinished = true;

		foreach (BattleActor actor in (result == EBattleResultType.Win) ? allyActors : enemyActors)
		{
			if (actor.IsAlive)
				actor.ChangeState("Win");
		}

		Debug.Log("BattleSystem::FinishBattle() " + result + " " + battlePlayTime);
		OnFinishBattle(result);
	}

	/// <summary>
	/// Tells the scene; the raid, siege and tournament systems tell theirs through its own message.
	/// </summary>
	protected virtual void OnFinishBattle(EBattleResultType result)
	{
		Messenger<EBattleResultType>.Broadcast("OnFinishBattle", result, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
