/// <summary>
/// Special shop kinds: Normal 0, Arena 1, Guerrilla 2, Event 3.
/// </summary>
public enum ESpecialShopType
{
	Normal,
	Arena,
	Guerrilla,
	Event,
}
