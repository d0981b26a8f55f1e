/*
 * Holds the widgets of one ally row, which the selection list fills in on refresh, and clears the
 * row's select checkbox on enable.
 */
using UnityEngine;

public class UISelectAllyItem : MonoBehaviour
{
    public UICharacterFrameLow characterFrame;
    public UILabel labelAllyName;
    public UILabel labelArenaTitle;
    public UILabel labelLastDate;
    public UILabel labelPoint;
    public UISprite spriteArenaTitle;
    public GameObject btnSelectAlly;
    public GameObject btnApplyPlayer;
    public UILabel labelSelectAlly;
    public UISprite spriteSelectAlly;
	public UISprite spriteBackground;
	public UISprite spritePoint;

    void OnEnable()
    {
        // RefreshAllyList activates the row before RefreshAllyItem runs, so this reset comes first
        // and the refresh then sets the real checked state.
        if (btnSelectAlly != null)
        {
            UICheckbox uiCheckBox = btnSelectAlly.GetComponent<UICheckbox>();
            uiCheckBox.isChecked = false;
        }
    }
}
