using UnityEngine;

/// <summary>
/// One fighter of a battle: its data row, its character and the values the battle trades. Plain:
/// attack per second and hit points come from StatHelper (hit points ten times the defence), and a
/// state only picks the model's clip.
/// </summary>
public class BattleActor
{
	const float hpRate = 10f;

	public DataActor actorData;
	public CharInfo charInfo;
	public bool isEnemy;
	public float attack;
	public float attackRate = 1f;
	public float hp;
	public string state = string.Empty;
	public GameObject model;

	protected AnimationPlayer player;

	public BattleActor(CharInfo charInfo, bool isEnemy, GameObject parent)
	{
		this.charInfo = charInfo;
		this.isEnemy = isEnemy;
		actorData = charInfo.CharacterData;

		// Only a user's own characters (key other than 0) wear equipment.
		bool isEquipment = charInfo.Key != 0;
		attack = StatHelper.damagePerSecond(charInfo, isEquipment, true);
		hp = StatHelper.expectDefence(charInfo, isEquipment, true) * hpRate;

		model = FactoryHelper.CreateCharacter(charInfo.ID, parent);
		if (model != null)
		{
			player = model.GetComponentInChildren<AnimationPlayer>(true);
			if (player != null)
				player.Init();
		}
	}

	public bool IsAlive
	{
		get { return hp > 0f; }
	}

	public void ChangeState(string state)
	{
		this.state = state;
		if (player == null)
			return;

		switch (state)
		{
		case "Ready":
			player.PlayAnimaion(ECharAnimation.Idle, false, true);
			break;
		case "Battle":
			player.PlayAnimaion(ECharAnimation.Attack1, false, true);
			break;
		case "Dead":
			player.PlayAnimaion(ECharAnimation.SitDown);
			break;
		case "Win":
			player.PlayAnimaion(ECharAnimation.Win, false, true);
			break;
		}
	}

	public void Damage(float damage)
	{
		if (!IsAlive)
			return;

		hp = Mathf.Max(0f, hp - damage);
		if (!IsAlive)
			ChangeState("Dead");
	}

	public void Destroy()
	{
		if (model != null)
			Object.Destroy(model);
	}
}
