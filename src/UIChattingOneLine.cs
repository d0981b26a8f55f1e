/*
 * Shows a one-line chat popup and sizes its background to fit the message, with an optional rank
 * icon in front.
 */
using UnityEngine;

public class UIChattingOneLine : UIManager {

	UILabel labelMessage;
	GameObject objectBg;
	UIFilledSprite titleSprite;
	public float showPeriod = 5.0f;

	public override void Awake()
	{
		base.Awake();

		labelMessage = GetLabel("Message");
		objectBg = GetControlGameObject("bg");

		titleSprite = GetControlComponent<UIFilledSprite>("IconArenaTitle");
	}


	public void ShowMessage (int title, string message) {
		gameObject.SetActive(true);

		labelMessage.text = message;

		// Titles above 0 show "Rank_NN". The background width is then (label width + 1) × label
		// scale plus the icon width, for example (10 + 1) × 20 + 30 = 250. The icon is placed from
		// the background's position and width.
		if(title > 0)
		{
			titleSprite.spriteName = "Rank_"+title.ToString("D2");
			titleSprite.gameObject.SetActive(true);

			objectBg.transform.localScale = new Vector3(
				(labelMessage.relativeSize.x + 1)*labelMessage.transform.localScale.x + titleSprite.transform.localScale.x
				,objectBg.transform.localScale.y,1);
			
			titleSprite.transform.localPosition = 
				new Vector3(
					objectBg.transform.localPosition.x - objectBg.transform.localScale.x + titleSprite.transform.localScale.x/2 + 4,
					titleSprite.transform.localPosition.y,
					titleSprite.transform.localPosition.z
					);
		}else
		{
			titleSprite.gameObject.SetActive(false);

			objectBg.transform.localScale = new Vector3(
				(labelMessage.relativeSize.x + 1)*labelMessage.transform.localScale.x
				,objectBg.transform.localScale.y,1);

		}
	}
}
