/*
 * Shows an emotion icon through a sprite and an XSUIState. In random mode, Update switches to a
 * new random emotion after a delay drawn between minChangeTime and maxChangeTime.
 */
using UnityEngine;

public class UIEmoticon : MonoBehaviour 
{
	public EEmoticon emotion = EEmoticon.None;
	public UISprite imgEmotion;

	public float minChangeTime = 3.0f;
	public float maxChangeTime = 20.0f;
	protected float elapsedTime = 0.0f;
	protected float randomTime = 0.0f;

	public XSUIState state;
	public bool randomEmoticon = false;

	void Start()
	{
		if(randomEmoticon)
			randomTime = Random.Range(minChangeTime, maxChangeTime);
	}

	void Update()
	{
		if(randomEmoticon)
		{
			elapsedTime += Time.deltaTime;

			if(elapsedTime >= randomTime)
			{
				// The integer overload of Random.Range excludes its maximum, so this picks values
				// from 1 to the member count minus 1 and never value 0.
				SetEmotion((EEmoticon)Random.Range(1, System.Enum.GetValues(typeof(EEmoticon)).Length));
			}
		}
	}

	void OnEnable()
	{
		SetEmotion(emotion);
	}

	public void SetEmotion(EEmoticon emotion)
	{
		if(emotion == EEmoticon.None)
		{
			if(state != null)
				state.SetActive("None");

			if(imgEmotion != null)
				imgEmotion.gameObject.SetActive(false);
		}
		else
		{

			// UPGRADABLE uses a fixed sprite and a fixed size; every other emotion uses "feel_"
			// plus its lowercase enum name.
			if(emotion == EEmoticon.UPGRADABLE)
			{
				
				if(imgEmotion != null)
				{
					imgEmotion.spriteName = "NvIcon";
					imgEmotion.transform.localScale = new Vector3(46f, 46f, 1f);
				}
			}else
			{
				if(imgEmotion != null)
					imgEmotion.spriteName = "feel_"+emotion.ToString().ToLower();
			}

			if(imgEmotion != null)
				imgEmotion.gameObject.SetActive(true);
			
			if(state != null)
			{
				GameObject obj = state.SetActive("Show");

				if(obj != null)
				{
					// Outside random mode, the shown state's AutoDeactiveTime is turned off so the
					// icon stays visible; in random mode it is turned on.
					if(!randomEmoticon)
					{
						AutoDeactiveTime autoDeactiveTime = obj.GetComponent<AutoDeactiveTime>();

						if(autoDeactiveTime != null)
							autoDeactiveTime.enabled = false;
					}
					else
					{
						AutoDeactiveTime autoDeactiveTime = obj.GetComponent<AutoDeactiveTime>();
						
						if(autoDeactiveTime != null)
							autoDeactiveTime.enabled = true;
					}
				}
			}
		}

		this.emotion = emotion;

		// Each change draws a new delay and restarts the timer.
		if(randomEmoticon)
		{
			randomTime = Random.Range(minChangeTime, maxChangeTime);
			elapsedTime = 0f;
		}
	}

	void OnDisableShowState()
	{
		if(imgEmotion != null)
			imgEmotion.gameObject.SetActive(false);
	}
}
