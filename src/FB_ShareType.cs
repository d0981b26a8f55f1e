/// <summary>
/// Share kinds: Summon1 0, Summon10 1, Combine 2, Stage 3.
/// </summary>
public enum FB_ShareType
{
	Summon1,
	Summon10,
	Combine,
	Stage,
}
