// The word filter, nickname check and mission list merge.
using System.IO;
using Xunit;

public class TextRuleTests : GameTest
{
	public TextRuleTests()
	{
		Play("01.Logo", "frames 1");
	}

	[Fact]
	public void TheWordFilterBansNicknamesAndMasksChat()
	{
		// A one-column word bans any nickname containing it; a word with a second column only the whole nickname.
		File.WriteAllText(Path.Combine(PersistentData, "Filter_zh_TW.txt"), "bad\r\nAdmin\t1\r\n\r\n");
		Root.Instance.buildSettings.filterUrl = "file://" + PersistentData;
		Root.Instance.OnRefreshTextFilter(BuildSettings.LanguageType.zh_TW);
		Run("frames 2");

		Assert.True(Root.Instance.FilterNick("xBADx"));
		Assert.True(Root.Instance.FilterNick("admin"));
		Assert.False(Root.Instance.FilterNick("admins"));
		// Every word in chat gets the mask of the first word found.
		Assert.Equal("a *** *** ok", Root.Instance.FilterChat("a BAD admin ok"));

		Assert.False(GameHelper.CheckNickName("ab!"));
		Assert.Contains("MSG_NICKNAME_FILTER_SWEARWORD", Log.ToString());
		Assert.False(GameHelper.CheckNickName("a"));
		Assert.False(GameHelper.CheckNickName("abcdefghi"));
		Assert.False(GameHelper.CheckNickName("xbadx"));
		Assert.Contains("MSG_NICKNAME_FILTER_NOT_PERMISSION", Log.ToString());
		Assert.True(GameHelper.CheckNickName("勇者abcd"));
	}

	[Fact]
	public void CompletionsAreMergedByMissionId()
	{
		Assert.Equal("1,10,2,3,a;3,11,1,1,c", CompletionHelper.Distinct("1,10,2,3,a;2,10,2,5,b;;3,11,1,1,c"));
	}
}
