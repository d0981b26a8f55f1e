/*
 * Draws one entry of the battle area list when "OnRefreshBattleAreaListItem" is broadcast while it
 * is enabled. It finds the area by enumID and shows its name, clear rate as a percentage and
 * slider, a clear mark, and up to five stars.
 */
using UnityEngine;

/// <summary>
/// Class : UIBattleAreaListItem
/// Desc : 스테이지 리스트 
/// </summary>
public class UIBattleAreaListItem : UIManager {

    #region Field and Property
	/// <summary>
	/// Looked up with DataBattleArea.GetByEnumID on every refresh.
	/// </summary>
	public string enumID;
   
    #endregion

    #region NGUI Callback - No Touch
    public override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so disabled entries ignore the broadcast.
        Messenger.AddListener("OnRefreshBattleAreaListItem", OnRefreshBattleAreaListItem);
    }

    private void OnDisable()
    {
       Messenger.RemoveListener("OnRefreshBattleAreaListItem", OnRefreshBattleAreaListItem);
    }
  
    private void OnRefreshBattleAreaListItem()
    {
        UILabel itemName = GetLabel("ItemName");
        UILabel areaName = GetLabel("BattleAreaName");
        UISlider result = GetSlider("ResultValue");
        UILabel value = GetLabel("Value", result.gameObject);
        GameObject clear = GetControlGameObject("imgClear");
        GameObject star = GetControlGameObject("Star");

        // All five stars are hidden before the area lookup, so an unknown enumID leaves them
        // hidden.
        GameObject[] starSprites = new GameObject[5];
        for(int i=0; i<5; i++)
        {
            starSprites[i] = GetControlGameObject("imgStar0"+(i + 1));
            starSprites[i].SetActive(false);
        }

        DataBattleArea battleArea = DataBattleArea.GetByEnumID(enumID);
        if (battleArea == null)
        {
            return;
        }

        areaName.text = battleArea.GetNAME();
        float resultProgress = UIManagerHelper.GetClearBattleAreaRate(battleArea.GetID());
        // A rate of 0.5 shows "50%".
        value.text = (resultProgress * 100f).ToString() + "%";
        result.sliderValue = resultProgress;

        // 별 표시 동기화
        clear.SetActive(false);
        // A full clear shows the clear mark and all five stars; for example 0.95 instead gives
        // (int)9.5 / 2 = 4 stars.
        if (resultProgress >= 1f)
        {
            clear.SetActive(true);
            for (int i=0; i<5; i++)
            {
                starSprites[i].SetActive(true);
            }
        }
        else
        {
            // A star for each fifth of the progress, e.g. (int)(0.5*10)/2 = 2.
            for (int i=0; i < (int)(resultProgress*10) / 2; i++)
            {
                starSprites[i].SetActive(true);
            }
        }
    }

    #endregion

}
