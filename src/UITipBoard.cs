/// <summary>
/// The tip board of a dungeon: the players' postings about it (see the Tip namespace).
/// </summary>
public class UITipBoard : UIManager
{
}
