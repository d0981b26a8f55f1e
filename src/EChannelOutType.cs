/// <summary> Why a user left a battle channel. </summary>
public enum EChannelOutType
{
	Exit,
	Kick,
	Disconnect,
}
