using UnityEngine;

/// <summary>
/// While enabled, turns its object off time seconds after the object is shown.
/// </summary>
public class AutoDeactiveTime : MonoBehaviour
{
	public float time = 3f;

	void OnEnable()
	{
		Invoke("Deactive", time);
	}

	void OnDisable()
	{
		CancelInvoke("Deactive");
	}

	void Deactive()
	{
		gameObject.SetActive(false);
	}
}
