/*
 * Broadcasts OnNextNotice on every disable, with no listener required.
 */
using UnityEngine;

public class UIGameNotice : MonoBehaviour {

	public static GameObject current;

	void OnDisable()
	{
		Messenger.Broadcast("OnNextNotice", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
