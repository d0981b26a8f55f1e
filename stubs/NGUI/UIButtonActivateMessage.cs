// Stands in for the NGUI add-on UIButtonActivateMessage: tells target when this object is shown
// (isEnableMessage) or hidden, by sending functionName with this object.
using UnityEngine;

public class UIButtonActivateMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName = string.Empty;
	public bool isEnableMessage = true;
	public bool doNotAutoRegister = false;

	void OnEnable()
	{
		if (isEnableMessage) Send();
	}

	void OnDisable()
	{
		if (!isEnableMessage) Send();
	}

	void Send()
	{
		if (target != null && !string.IsNullOrEmpty(functionName))
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
