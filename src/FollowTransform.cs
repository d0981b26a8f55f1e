using UnityEngine;

/// <summary>
/// Keeps this object where target is.
/// </summary>
public class FollowTransform : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position;
		}
	}
}
