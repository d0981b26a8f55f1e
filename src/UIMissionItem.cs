/*
 * Fills one mission row from a CompletionInfo: the reward list and title, a description, and, when
 * completion data is present, a progress label, slider and complete mark.
 */
using UnityEngine;

public class UIMissionItem : MonoBehaviour 
{
    public UILabel labeTitle;
    public UILabel labeDesc;
    public UILabel labelSliderValue;
    public UILabel labelRewardValue;
    public UISprite imgRewardIcon;
    public UISprite imgComplete;
    public XSUIState rewardState;
    public UIGrid gridItems;
    public UISlider slider;

    /// <summary>
    /// Refreshs the mission item.
    /// </summary>
    /// <param name='info'>
    /// Info.
    /// </param>
    public void RefreshMissionItem( CompletionInfo info )
    {
        // A null info leaves the row as it was.
        if(info == null)
            return;

        // For VipCashBack missions the reward amount comes from the server table for the player's VIP level
        // instead of the mission's own value.
        if (info.type == (int)ECompletionType.VipCashBack)
        {
            int amount = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("rewards", "vipCashBackValue", Root.Instance.UserInfo.VipLevel.ToString());
            GameHelper.RefreshRewardList(gridItems, rewardState, info.rewardType, amount.ToString(), gameObject, info.rewardUserExp);
        }
        else
        {
            GameHelper.RefreshRewardList(gridItems, rewardState, info.rewardType, info.rewardValue, gameObject, info.rewardUserExp);
        }

        labeTitle.text = info.title;

        if( info.dataCompletion != null )
        {
            labeDesc.text = info.dataCompletion.GetDESC();

            // Progress is shown as <count/target>; for example, count 3 of 10 gives '<3/10>' and a
            // slider value of 0.3.
            labelSliderValue.text = string.Format("<{0}/{1}>", info.count.ToString(), info.dataCompletion.GetCOUNT());
            slider.sliderValue = (float)info.count / (float)info.dataCompletion.GetCOUNT();		

            slider.gameObject.SetActive(true);
			
            // The complete mark appears once the count reaches or passes the target.
            imgComplete.gameObject.SetActive( (info.count >= info.dataCompletion.GetCOUNT()) );
        }
        else
        {
            // Without completion data, the description template is the localization entry named
            // after the ECompletionType member, formatted with the reward value, and the progress
            // UI is hidden.
            labeDesc.text = string.Format(Localization.instance.Get( ((ECompletionType)info.type).ToString() ), info.rewardValue);
            labelSliderValue.text = string.Empty;

            slider.gameObject.SetActive(false);

            imgComplete.gameObject.SetActive(false);
        }
    }
}
