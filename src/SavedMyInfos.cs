/// <summary>
/// The player's own name and title, kept while the user info shows a visited user.
/// </summary>
public class SavedMyInfos
{
	public string nickName;
	public int arenaTitle;

	public SavedMyInfos(string nickName, int arenaTitle)
	{
		this.nickName = nickName;
		this.arenaTitle = arenaTitle;
	}
}
