/// <summary>
/// The play UI of the battle scenes ("[UI] Play", scene 77.PlayUI): it holds their windows and
/// tells the scene its UI is loaded once the scene has made its battle objects.
/// </summary>
public class UIPlay : UIManager
{
	void OnEnable()
	{
		Messenger.AddListener("OnLoadedSceneObject", OnLoadedSceneObject);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnLoadedSceneObject", OnLoadedSceneObject);
	}

	void OnLoadedSceneObject()
	{
		Messenger.Broadcast("CompletedLoadingUI", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
