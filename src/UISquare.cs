/// <summary>
/// The lobby square where the characters walk ("Square").
/// </summary>
public class UISquare : UIManager
{
}
