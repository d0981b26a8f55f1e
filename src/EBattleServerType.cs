/// <summary> Kind of battle a battle server channel is opened for. </summary>
public enum EBattleServerType
{
	Raid,
	Siege,
	Tournament,
}
