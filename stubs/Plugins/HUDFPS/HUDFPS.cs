// Stand-in for the HUD frame-rate counter: counts the frames of each half second of real time.
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	public float fps;

	float accum;
	int frames;

	void Update()
	{
		accum += Time.unscaledDeltaTime;
		frames++;
		if (accum >= updateInterval)
		{
			fps = frames / accum;
			accum = 0f;
			frames = 0;
		}
	}
}
