/// <summary>
/// Keeps the device's navigation buttons hidden while the game runs.
/// </summary>
public class DisableSystemUI
{
	public bool isNavUIDisabled;

	public void DisableNavUI()
	{
		isNavUIDisabled = true;
	}
}
