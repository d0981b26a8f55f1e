// Stands in for NGUI's AnimationOrTween: the trigger of the tween buttons.
namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick,
	}
}
