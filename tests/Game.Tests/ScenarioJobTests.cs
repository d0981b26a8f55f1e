// The story in dialogue: a boss dungeon's scripts around its fight, and the options' story replay (talks and the prologue).
using Xunit;

public class ScenarioJobTests : GameTest
{
	/// <summary>
	/// Paths of the options' story tab and its replay buttons, built on W.
	/// </summary>
	const string Story = W + "Option/State/Scenario/", Replay = Story + "ScenarioInfo/SelectOn/Replay/";

	[Fact]
	public void TheBossBattleShowsItsStartScriptBeforeTheFightAndItsEndScriptAfterAWin()
	{
		NewAccountInLobby();
		// Dungeons 800001 and 800002 are played first; then 800003 is entered through the world,
		// area and dungeon lists with an ally chosen.
		PlayDungeon("800001");
		PlayDungeon("800002");
		Run("click " + W + "SelectWorld/Regions/SaintWest/State/Open", "frames 5", "click " + W + "SelectBattleArea/Region/SAINTWEST/BattleArea/1/BtnState/Active", "frames 10",
			"click " + W + "SelectDungeonNew/DungeonList/Grid/800003", "frames 2", "click " + W + "SelectDungeonNew/Enter", "frames 30",
			"click " + W + "SelectAlly/List/Grid/Exos_0/Select/SelectAlly", "frames 2", "click " + W + "SelectAlly/btnEnter", "frames 60");
		// The start script is on screen and the battle has not begun.
		Assert.Equal("The boss is near.", Text(Talk + "/labelScript"));
		Assert.False(Shown("[UI] Play/BattleMain"));

		// Two clicks close the start talk and 360 frames let the fight end in a win; the end
		// script then appears over the battle.
		Run("click " + Talk, "click " + Talk, "frames 360");
		Assert.True(Shown("[UI] Play/BattleMain"));
		Assert.Equal("We won!", Text(Talk + "/labelScript"));
		Assert.False(Shown("[UI] Play/RewardShellGame"));
		// The reward game waits until the end talk is closed.
		Run("click " + Talk, "click " + Talk, "frames 100");
		Assert.True(Shown("[UI] Play/RewardShellGame"));
	}

	[Fact]
	public void TheOptionsStoryReplayPlaysTheProloguesTalkAndThePrologue()
	{
		NewAccountInLobby();
		Run("click " + Lobby + "BottomMenu/Option", "frames 5", "click " + W + "Option/Tab/btnTabScenario", "frames 5");
		// A new account lists two region rows and one scenario row.
		Assert.Equal(new[] { "650000", "500001" }, Rows(Story + "RegionList/Grid"));
		Assert.Equal(new[] { "888888" }, Rows(Story + "NationInfo/SelectOn/ScenarioList/Grid"));

		// Each pair of clicks moves on to the next talk line; after the last one, the talk window
		// closes.
		Run("click " + Replay + "TalkReplay", "frames 5");
		Assert.Equal("Welcome to the Royal Academy.", Text(Talk + "/labelScript"));
		Run("click " + Talk, "click " + Talk, "frames 2");
		Assert.Equal("Well fought!", Text(Talk + "/labelScript"));
		// Then the prologue's three other battles, two lines each.
		for (int i = 0; i < 6; i++)
			Run("click " + Talk, "click " + Talk, "frames 2");
		Assert.Equal("You are ready for Saint West.", Text(Talk + "/labelScript"));
		Run("click " + Talk, "click " + Talk, "frames 2");
		Assert.False(Shown(Talk));

		// The prologue replay spawns its scene as a clone, which Skip removes.
		Run("click " + Replay + "PrologueReplay", "frames 5");
		Assert.True(Shown(Story + "Prologue(Clone)"));
		Run("click " + Story + "Prologue(Clone)/Skip", "frames 5");
		Assert.False(Shown(Story + "Prologue(Clone)"));
	}
}
