/*
 * Fills one region list entry with the region's name and clear progress each time
 * "OnRefreshRegionListItem" is broadcast. The listener exists only while the item is enabled, so
 * disabled items ignore refreshes.
 */
using UnityEngine;

public class UIRegionListItem : UIManager
{
	public string enumID;

	public override void Awake()
	{
		base.Awake();
	}	

	void OnEnable()
	{
		Messenger.AddListener("OnRefreshRegionListItem", OnRefreshRegionListItem);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnRefreshRegionListItem", OnRefreshRegionListItem);
	}

	private void OnRefreshRegionListItem()
	{
		UILabel Title = GetLabel("ItemName");
		UILabel RegionName = GetLabel("RegionName");
		UISlider slider = GetSlider("ResultValue");
		UILabel RateValue = GetLabel("Value", slider.gameObject);

		GameObject clearImg = GetControlGameObject("imgClear");
		GameObject starEffect = GetControlGameObject("Star");
		GameObject[] starImg = new GameObject[5];
		for( int i=0; i<5; ++i )
		{
			starImg[ i ] = GetControlGameObject( "imgStar0"+(i+1) );
		}

		// enumID must name a known region; otherwise the labels keep their earlier text.
		DataRegion region = DataRegion.GetByEnumID(enumID);

		if(region == null)
			return;

		RegionName.text = region.GetNAME();

		slider.gameObject.SetActive(true);

		float clearRate = UIManagerHelper.GetClearRegionRate(region.GetID());
		// The rate is a 0..1 fraction: 0.75 shows "75%" and fills three quarters of the slider.
		RateValue.text = (clearRate * 100).ToString() + "%";
		slider.sliderValue = clearRate;

		clearImg.SetActive(false);
		if(clearRate >= 1)
		{
			clearImg.SetActive(true);
		}
	}
}
