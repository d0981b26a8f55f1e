namespace GuildDef
{
	internal class Helper
	{
		/// <summary>
		/// The sprite name when the atlas has it, else the default one.
		/// </summary>
		public static string EmblemValue(UIAtlas atlas, string name, string defaultName)
		{
			return (atlas != null && atlas.GetSprite(name) != null) ? name : defaultName;
		}
	}
}
