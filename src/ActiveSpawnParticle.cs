using UnityEngine;

/// <summary>
/// An effect that plays on followTarget while this object is active, and turns itself off after
/// lifeTime seconds.
/// </summary>
public class ActiveSpawnParticle : MonoBehaviour
{
	public GameObject followTarget;
	public float lifeTime = 2f;

	private float elapsedTime;

	void OnEnable()
	{
		elapsedTime = 0f;
		Follow();
	}

	void Update()
	{
		Follow();

		elapsedTime += Time.deltaTime;
		if (elapsedTime >= lifeTime)
		{
			gameObject.SetActive(false);
		}
	}

	void Follow()
	{
		if (followTarget != null)
		{
			transform.position = followTarget.transform.position;
		}
	}
}
