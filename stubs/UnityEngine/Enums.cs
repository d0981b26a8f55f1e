// Stand-in for Unity's enums (platform, messages, network, input, animation).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0, DontRequireReceiver = 1
	}

	public enum NetworkReachability
	{
		NotReachable = 0, ReachableViaLocalAreaNetwork = 2
	}

	public enum TouchPhase
	{
		Began = 0
	}

	public enum WrapMode
	{
		Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1
	}
}
