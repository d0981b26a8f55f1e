// Stand-in for Unity's enums (platform, messages, network, input, animation, rendering).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0, DontRequireReceiver = 1
	}

	public enum NetworkReachability
	{
		NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2
	}

	public enum TouchPhase
	{
		Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4
	}

	public enum WrapMode
	{
		Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1
	}

	public enum PlayMode
	{
		StopSameLayer = 0, StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0, PlayNow = 2
	}

	public enum Space
	{
		World = 0, Self = 1
	}

	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13
	}

	public enum ScreenOrientation
	{
		Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3
	}

	public enum DeviceType
	{
		Unknown = 0, Handheld = 1, Console = 2, Desktop = 3
	}

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42
	}

	public enum FilterMode
	{
		Point = 0, Bilinear = 1, Trilinear = 2
	}

	public enum TextureFormat
	{
		Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5
	}

	public enum TextureWrapMode
	{
		Repeat = 0, Clamp = 1
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127, Mouse0 = 323, Mouse1 = 324
	}
}
