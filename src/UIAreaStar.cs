/*
 * Activates the state named by the prefix plus the area's star rating, so "A" with 3 stars gives
 * "A3".
 */
using UnityEngine;

public class UIAreaStar : MonoBehaviour { 
	public XSUIState uistate;
	public void SetStar(string state, uint areaID)
	{
		int starCount = Root.Instance.UserInfo.GetDungeonAreaRating(areaID);
		uistate.SetActive(state+starCount);
	}
}
