/*
 * Runs a fade through the first TweenAlpha among this object's children and notifies a target by
 * SendMessage. FadeIn plays the tween in reverse and FadeOut plays it forward. The target's method
 * is called right after the tween starts, not when it ends, and gets this object as its argument.
 */
using UnityEngine;

[AddComponentMenu("Renvanix/UI/Transition")]
public class Transition : MonoBehaviour
{
	protected bool fadein;

	private void Start()
	{
		// Scales to twice the screen size in pixels, so 1920x1080 gives 3840x2160.
		gameObject.transform.localScale = new Vector3((float)(Screen.width * 2), (float)(Screen.height * 2));
	}

	public void FadeIn(GameObject target, string functionName)
	{
		gameObject.SetActive(true);
		fadein = true;

		var tween = gameObject.transform.GetComponentInChildren<TweenAlpha>();
		tween.enabled = true;

		tween.Play(false);

		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	public void FadeOut(GameObject target, string functionName)
	{
		gameObject.SetActive(true);
		fadein = false;

		var tween = gameObject.transform.GetComponentInChildren<TweenAlpha>();
		tween.enabled = true;

		tween.Play(true);

		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
