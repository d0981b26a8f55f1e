/*
 * Holds the widgets of one Facebook friend row, which UIFBFriend fills in and names after the
 * friend's id.
 */
using UnityEngine;

public class UIFBFriendItem : MonoBehaviour
{
	public XSUIState uiState;
	public UILabel labelFriendName;
	public UILabel labelFriendNickName;
	public UIDownloadTexture imgFaceIcon;
	public UITexture Texture;
	public UILabel labelSendFriendPoint;
	public UISprite spriteSendFriendPoint;
	public GameObject btnApply;
}
