// Stand-in for the game's servers: CollectionBookService (every character the user ever owned).
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class CollectionBookService
	{
		/// <summary>Every character the user ever owned.</summary>
		public static JsonObject getMyCollectionBook(Call call)
		{
			return new JsonObject { ["characterIDs"] = string.Join(",", call.account.book) };
		}
	}
}
