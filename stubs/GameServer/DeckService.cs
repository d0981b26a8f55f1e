// Stand-in for the game's servers: DeckService (the user's decks).
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class DeckService
	{
		public static JsonObject getMyDecks(Call call)
		{
			return new JsonObject { ["decks"] = call.account.decks.DeepClone() };
		}

		static JsonObject Deck(Call call)
		{
			JsonObject deck = Account.Find(call.account.decks, "deckKey", call.S(0));
			if (deck == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			return deck;
		}

		/// <summary>(deckKey, "k0,k1,k2,k3,k4"): the deck's slots, "0" for an empty one.</summary>
		public static JsonObject updateDeckSlot(Call call)
		{
			Deck(call)["slots"] = call.S(1);
			call.user["selectedDeckKey"] = call.N(0);
			return new JsonObject { ["result"] = "ok" };
		}

		public static JsonObject updateSelectedDeckKey(Call call)
		{
			Deck(call);
			call.user["selectedDeckKey"] = call.N(0);
			return new JsonObject { ["deckKey"] = call.N(0) };
		}
	}
}
