using UnityEngine;

/// <summary>
/// Holds the widget references for one entry in the ally list; it has no logic of its own, so
/// whoever fills these fields sets every label and sprite.
/// </summary>
public class UIAllyItem : MonoBehaviour {
	public UICharacterFrameLow characterFrame;
	public XSUIState uiState;
	/// <summary>
	/// ally name
	/// </summary>
	public UILabel labelAllyName;
    public UILabel labelArenaTitle;
	/// <summary>
	/// login date of ally
	/// </summary>
	public UILabel labelLastDate;
    public UISprite spriteArenaTitle;
	/// <summary>
	/// button to send ally point
	/// </summary>
	public GameObject btnSendAllyPoint;
	public UILabel labelSendAllyPoint; 
	public UISprite spriteSendAllyPoint;
}
