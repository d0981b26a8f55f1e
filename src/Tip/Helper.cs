/*
 * Classifies dungeons and maps a dungeon to its counterpart on a chosen difficulty tab.
 * DungeonValue sorts a dungeon into a Battle kind from its table type and the prefix or substring
 * of its enum ID. GetDungeonByLOD branches on that kind and builds the target enum ID by swapping
 * in a difficulty letter or number. It then looks that ID up again in the data tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tip
{
	class Helper
	{
		/// <summary>
		/// ID로 해당 던전이 어떤 류에 속하는지 리턴한다.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public static Battle DungeonValue(uint id)
		{
			DataDungeon db = DataDungeon.GetByID(id);
			if (db != null) {
				// Returns Battle.Max when the ID is not in the table, and Battle.Error for a known
				// dungeon whose type or raid name matches none of the cases.
				EDungeonType type = (EDungeonType)(int)(db.GetTYPE());

				if(type == EDungeonType.BattleNormal)
				{
					string enumID = DataDungeon.GetEnumIDByID(id);
					
					// Prefixes are tested in this order; any other normal battle ID counts as
					// Wave.
					if(enumID.StartsWith("DAILY_")) {
						return Battle.Daily;
					} else if(enumID.StartsWith("GUILD_")) {
						return Battle.Siege;
					} else if(enumID.StartsWith("I_")) {
						return Battle.Item;
					} else {
						return Battle.Wave;
					}
				}
				else if(type == EDungeonType.BattleRaid)
				{
					string enumID = DataDungeon.GetEnumIDByID(id);
					// SINGLE is tested before MULTI, so an ID containing both is Single; one
					// containing neither falls through to Error.
					if(enumID.Contains("SINGLE")) {
						return Battle.Single;
					} else if(enumID.Contains("MULTI")) {
						return Battle.Multi;
					}
				}

				return Battle.Error;
			} else {
				return Battle.Max;
			}
		}

        /// <summary>
        /// 해당 아이디, 탭을 넣으면 막아놓은 던전이 실제로 어떤던전을 리턴해 줄 것인지 판단해준다.
        /// 현재는 해당 던전의 LOD 의 첫번째 던전이다.
        /// </summary>
        /// <returns>The dungeon by LO.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="tab">Tab.</param>
        public static DataDungeon GetDungeonByLOD(uint id, LODTab tab)
        {
			// Error, Max and any kind without a branch return null at the end.
			Battle type = DungeonValue(id);
			
			if(type == Battle.Wave)
			{
				DataDungeon find = DataDungeon.GetByID (id);
				// GetByID is non-null here, because Wave is only returned after a successful
				// lookup.
				string battleAreaID = DataBattleArea.GetEnumIDByID (find.GetBATTLEAREA_ID().GetID());
				
				if (!string.IsNullOrEmpty (battleAreaID))
				{
					DataBattleArea battle = null;
					
					if(tab == LODTab.Easy)
					{
						// Remove(0, IndexOf("_")) keeps the underscore and everything after it, so
						// an area ID "N_X" becomes "E_X"; the ID must contain an underscore for
						// Remove to accept the count.
						battle = DataBattleArea.GetByEnumID(string.Format("E{0}", battleAreaID.Remove(0, battleAreaID.IndexOf("_"))));
					} else if (tab == LODTab.Normal) {
						battle = DataBattleArea.GetByEnumID(string.Format("N{0}", battleAreaID.Remove(0, battleAreaID.IndexOf("_"))));
					} else if (tab == LODTab.Hard) {
						battle = DataBattleArea.GetByEnumID(string.Format("H{0}", battleAreaID.Remove(0, battleAreaID.IndexOf("_"))));
					} else if (tab == LODTab.VeryHard) {
						battle = DataBattleArea.GetByEnumID(string.Format("V{0}", battleAreaID.Remove(0, battleAreaID.IndexOf("_"))));
					}
					
					if(battle != null) {
						Dictionary<uint, DataDungeon> find1 = GameHelper.GetDungeonByBattleAreaID(battle.GetID());
						if(find1.Count > 0) {
							var list = find1.ToList();
							// Orders the entries by the difference of their keys, so list[0] is
							// taken as the dungeon with the smallest key in that battle area.
							list.Sort((x, y) => (int)(x.Key - y.Key));
							
							return list[0].Value;
						}
					}
				}
				
				return null;
			}
			else if(type == Battle.Daily)
			{
				string enumID = DataDungeon.GetEnumIDByID(id);
				
				if(!string.IsNullOrEmpty(enumID)) {
					// Only the second segment is kept: for "DAILY_X_..." and a tab whose value is
					// 1, the result is "DAILY_X_2_3"; IDs with fewer than two segments give null.
					string[] lod = enumID.Split(new string[] {"_"}, StringSplitOptions.RemoveEmptyEntries);
					if(lod.Length > 1) {
						enumID = string.Format("DAILY_{0}_{1}_3", lod[1], (int)tab + 1);						
						return DataDungeon.GetByEnumID(enumID);
					}
				}	
			}
			else if(type == Battle.Siege)
			{
				// Siege dungeons are returned as-is, whatever the tab.
				return DataDungeon.GetByID(id);
			} 
			else if(type == Battle.Item)
			{
				string enumID = DataDungeon.GetEnumIDByID(id);

				if(!string.IsNullOrEmpty(enumID)) {
					// Strips through the first underscore, then keeps from the next one, so
					// "I_N_X" becomes "N_X", then "_X", then "I_E_X" for Easy.
					enumID = enumID.Remove (0, enumID.IndexOf ("_") + 1);

					if(tab == LODTab.Easy) {
						return DataDungeon.GetByEnumID (string.Format ("I_E{0}", enumID.Remove (0, enumID.IndexOf ("_"))));
					} else if(tab == LODTab.Normal) {
						return DataDungeon.GetByEnumID (string.Format ("I_N{0}", enumID.Remove (0, enumID.IndexOf ("_"))));
					} else if(tab == LODTab.Hard) {
						return DataDungeon.GetByEnumID (string.Format ("I_H{0}", enumID.Remove (0, enumID.IndexOf ("_"))));
					} else if(tab == LODTab.VeryHard) {
						return DataDungeon.GetByEnumID (string.Format ("I_V{0}", enumID.Remove (0, enumID.IndexOf ("_"))));
					}
				}
			}
			else if(type == Battle.Single || type == Battle.Multi)
			{
				string enumID = DataDungeon.GetEnumIDByID(id);
				
				// Raid dungeons use the same letter swap as Wave, applied directly to the
				// dungeon's own enum ID.
				if(!string.IsNullOrEmpty(enumID)) {		
					if(tab == LODTab.Easy) {
						return DataDungeon.GetByEnumID(string.Format("E{0}", enumID.Remove(0, enumID.IndexOf("_"))));
					} else if(tab == LODTab.Normal) {
						return DataDungeon.GetByEnumID(string.Format("N{0}", enumID.Remove(0, enumID.IndexOf("_"))));
					} else if(tab == LODTab.Hard) {
						return DataDungeon.GetByEnumID(string.Format("H{0}", enumID.Remove(0, enumID.IndexOf("_"))));
					} else if(tab == LODTab.VeryHard) {
						return DataDungeon.GetByEnumID(string.Format("V{0}", enumID.Remove(0, enumID.IndexOf("_"))));
					}
				}
			}

			return null;
        }
	}
}
