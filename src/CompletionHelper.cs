/*
 * Builds mission-progress reports and sends them to the server. Each checkCompletion call first
 * reads the user's own tutorial records and then the completion table. It filters entries by user
 * level, type, time window and tutorial state, and passes each table entry to a checker chosen by
 * its category through onChecker. Each checker returns a record in the form
 * "key,id,type,count,condition", and records are joined with ';'. The client entry points (dungeon
 * clear, buffs) combine several such checks. Send reduces the result to one record per id and
 * posts it, and the network callback applies the returned counts, queues popups, handles level-up
 * and tutorial completion, then broadcasts refresh messages.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class CompletionHelper
{
	/// <summary>
	/// Parsed form of one "key,id,type,count,condition" record, used when records are merged by id.
	/// </summary>
	private struct STRUCT_COMPLETION
	{
		public uint key { get; set; }
		public uint id { get; set; }
		public int type { get; set; }
		public string condition { get; set; }
		public int count { get; set; }
	}

	/// <summary>
	/// Signature shared by the category checkers: returns one record string, or an empty string
	/// when the table entry does not apply.
	/// </summary>
	public delegate string func( DataCompletion data, ECompletionType type, string condition, int addCount );

	/// <summary>
	/// Indexed by the table entry's CATEGORY value, so the array order is the category numbering:
	/// index 0 yields nothing, 1 is checkMission, 3 is checkPartySystem, 7 is checkBootCamp, and so
	/// on.
	/// </summary>
	private static func[] onChecker =
	{
		delegate( DataCompletion data, ECompletionType type, string condition, int addCount ) { return string.Empty; },
		checkMission,
		checkEvent,
		checkPartySystem,
		checkQuest,
		checkFacebook,
		checkPerfectClear,
		checkBootCamp,
		checkSubQuest
	};

	/// <summary>
	/// Collects records for one completion type, with addCount written into the count field of
	/// every record. Tutorial-category records from the user's own list are handled first. Then the
	/// table entries of this type that pass the level, time and tutorial filters go to their
	/// category checker.
	/// </summary>
	public static string checkCompletion( ECompletionType type, string condition, int addCount )
	{
		string completions = string.Empty;

		if( addCount <= 0 )
			return completions;


		#region 튜토리얼
		// 튜토리얼의 개별 임무 처리
		List<CompletionInfo> list = Root.Instance.UserInfo.GetCompletionByCategory( (int)ECompletionCategory.Tutorial );
		if( list != null )
		{
			for( int i = 0; i < list.Count; i++ )
			{
				string completion = string.Empty;
				CompletionInfo completionInfo = list[i];
				// Before the tutorial is finished only tutorial ids qualify, and after it only
				// non-tutorial ids; together the two checks make the sets exclusive.
				if(!Root.Instance.UserInfo.isCompleteTutorial && !CompletionInfo.IsTutorial(completionInfo.id))
				{
					continue;
				}
				if(Root.Instance.UserInfo.isCompleteTutorial && CompletionInfo.IsTutorial(completionInfo.id))
				{
					continue;
				}
				// Attendance records are held back until the boot camp is completed.
				if( type == ECompletionType.Attendance && Root.Instance.UserInfo.isCompletedBootCamp == false) continue;
				if( completionInfo.id > 1100000u ) continue;
				if( completionInfo.type != (int)type ) continue;
				// Only records still NotCompleted are reported; records in any other reward state
				// are left alone.
				if( completionInfo.rewardState != (int)EMissionState.NotCompleted ) continue;

				if ( completion != string.Empty ) 
					completion += ";";
				// Field order matters: the merging code reads index 0 as key, 1 as id, 2 as type,
				// 3 as count and 4 as condition.
				completion += completionInfo == null ? 0 : completionInfo.key;
				completion += ",";
				completion += completionInfo.id;
				completion += ",";
				completion += completionInfo.type;
				completion += ",";
				completion += addCount;
				completion += ",";
				// 출석 보상일때는 특별 처리, condition에 순차적으로 주입
				if( type == ECompletionType.Attendance )
					completion += condition;
				else
					completion += 0;
				if ( completions != string.Empty ) 
					completions += ";";
				completions += completion;
			}
		}
		#endregion

		// Second pass over the whole completion table; entries above the user's level, of another
		// type, or outside their time window are skipped.
		Dictionary<uint, DataCompletion> dataCompletions = DataCompletion.GetDicDataCompletion();
		foreach( KeyValuePair<uint, DataCompletion> item in dataCompletions )
		{
			if( Root.Instance.UserInfo.Level < item.Value.GetLIMIT_USER_LEVEL() ) continue;
			if( (uint)type != item.Value.GetTYPE() ) continue;
			if ( ! checkTimeCondition( item.Value ) ) continue;
			// Before the tutorial ends, non-tutorial entries are skipped except category 7 entries
			// (routed to checkBootCamp) when the type is Attendance; after it ends, tutorial
			// entries are always skipped.
			if(!Root.Instance.UserInfo.isCompleteTutorial && !CompletionInfo.IsTutorial(item.Value.GetID()))
			{
				if(!(item.Value.GetCATEGORY() == 7u && type == ECompletionType.Attendance))
					continue;
			}
			if(Root.Instance.UserInfo.isCompleteTutorial && CompletionInfo.IsTutorial(item.Value.GetID()))
			{
				continue;
			}

			// The entry's category picks the checker from onChecker; an empty result means the
			// entry did not match.
			string result = onChecker[ item.Value.GetCATEGORY() ]( item.Value, type, condition, addCount );
			if( result == string.Empty ) continue;
			if ( completions != string.Empty ) completions += ";";
			completions += result;
		}

		return completions;
	}

	/// <summary>
	/// Matches one table entry against the reported condition. A table condition that parses to 0
	/// marks a counted mission, which needs an existing user record whose count is still below the
	/// table COUNT. Any other condition is compared with the reported value. For daily entries it
	/// is then gated by the opening achievement, and it also requires the user record to be
	/// NotCompleted or absent, where absent gives key 0.
	/// </summary>
	private static string checkMission( DataCompletion data, ECompletionType type, string condition, int addCount )
	{
		string completion = string.Empty;
		CompletionInfo completionInfo = null;

		uint dummy;
		// dummy holds the parsed table condition; the counted branch needs it both to parse and to
		// equal 0.
		if( uint.TryParse( data.GetCONDITION(), out dummy ) && dummy == 0 )
		{
			completionInfo = Root.Instance.UserInfo.GetCompletion( data.GetID() );
			if( completionInfo == null ) return completion;
			// Example: table COUNT 5 and a user count of 5 means the mission is already full, so
			// nothing is reported.
			if( completionInfo.count >= data.GetCOUNT() ) return completion;
			if( data.GetTERM_TYPE() == (uint)ECompletionTermType.DAILY )
			{
				Dictionary<uint, DataCompletion> lDataCompletions = DataCompletion.GetDicDataCompletion();
				// For daily entries with an opening achievement, that achievement's table COUNT
				// must not exceed this record's count; for example, an opening COUNT of 3 with a
				// user count of 2 blocks the entry.
				if( data.GetOPEN_ACHIEVEMENT_ID() != null )
				{
					DataCompletion lOpenAchivement;
					lDataCompletions.TryGetValue( data.GetOPEN_ACHIEVEMENT_ID().GetID(), out lOpenAchivement );
					if( lOpenAchivement == null || lOpenAchivement.GetCOUNT() > completionInfo.count )
						return completion;
				}
			}
		}
		else
		{
			// A leading '#' marks a text condition: "#Boss" is compared as text with the reported
			// condition and passes only when it equals "Boss".
			if( data.GetCONDITION()[0] == '#' )
			{
				string conditionTmp = data.GetCONDITION().TrimStart( new char[] {'#'} );
				if( condition.CompareTo(conditionTmp) != 0 )
					return completion;
			}
			else
			{
				// Non-numeric table conditions are enum names, resolved to ids through
				// GetIDByEnumID.
				if( !uint.TryParse( data.GetCONDITION(), out dummy ) )
					dummy = GetIDByEnumID( (ECompletionType)data.GetTYPE(), data.GetCONDITION() );
				// The reported condition must be numeric on this path; uint.Parse throws
				// otherwise.
				uint id = uint.Parse(condition);

				// A reported 0 matches any table value. For VipLevelAchieve and UserLevel a
				// mismatch still passes when the table value is lower: table 10 with reported 12
				// passes, while table 15 fails. Other types need an exact match.
				if( id != 0 && dummy != id )
				{
					if( type == ECompletionType.VipLevelAchieve )
					{
						// 달성조건일때는 유저의 VIP레벨보다 작은 기준의 것들을 허용해주도록 한다.
						if( dummy > id )
							return completion;
					}
					else if( type == ECompletionType.UserLevel )
					{
						if( dummy > id )
							return completion;
					}
					else
					{
						return completion;
					}
				}
				else if( type == ECompletionType.VipLevelBenefit && dummy != id )
				{
					// VipLevelBenefit reaches this point only when the reported value is 0 or
					// equal to the table value; with 0 it still needs the table value to be 0, so
					// benefits always need an exact match.
					return completion;
				}
			}

			// Daily entries with an opening achievement also require that achievement's user
			// record to exist and to be past NotCompleted.
			if( data.GetTERM_TYPE() == (uint)ECompletionTermType.DAILY )
			{
				Dictionary<uint, DataCompletion> lDataCompletions = DataCompletion.GetDicDataCompletion();
				if( data.GetOPEN_ACHIEVEMENT_ID() != null )
				{
					CompletionInfo lOpenAchivement = Root.Instance.UserInfo.GetCompletion( data.GetOPEN_ACHIEVEMENT_ID().GetID() );
					if( lOpenAchivement == null || lOpenAchivement.rewardState == (int)EMissionState.NotCompleted )
						return completion;
				}
			}

			completionInfo = Root.Instance.UserInfo.GetCompletion( data.GetID() );
			// A user record that exists but is no longer NotCompleted blocks the report; a missing
			// record is allowed and yields key 0.
			if( completionInfo != null && completionInfo.rewardState != (int)EMissionState.NotCompleted ) return completion;
		}

		// The record carries the table CONDITION, not the reported value, as its fifth field.
		if ( completion != string.Empty ) completion += ";";
		completion += completionInfo == null ? 0 : completionInfo.key;
		completion += ",";
		completion += data.GetID();
		completion += ",";
		completion += data.GetTYPE();
		completion += ",";
		completion += addCount;
		completion += ",";
		completion += data.GetCONDITION();

		return completion;
	}

	/// <summary>
	/// Like checkQuest, checkFacebook, checkPerfectClear and checkSubQuest, this category reuses
	/// checkMission unchanged.
	/// </summary>
	private static string checkEvent( DataCompletion data, ECompletionType type, string condition, int addCount )
	{
		return checkMission( data, type, condition, addCount );
	}

	/// <summary>
	/// Party-skill entries: the reported skill id must match the table condition, with 0 matching
	/// any. Unlike checkMission, a user record must already exist and still be NotCompleted.
	/// </summary>
	private static string checkPartySystem( DataCompletion data, ECompletionType type, string condition, int addCount )
	{
		string completion = string.Empty;

		uint dummy;
		if( !uint.TryParse( data.GetCONDITION(), out dummy ) )
			dummy = GetIDByEnumID( (ECompletionType)data.GetTYPE(), data.GetCONDITION() );
		// Example: table "12" with reported "12" passes, reported "0" passes, and reported "13"
		// fails.
		if( uint.Parse(condition) != 0 && dummy != uint.Parse(condition) ) return completion;

		CompletionInfo completionInfo = Root.Instance.UserInfo.GetCompletion( data.GetID() );
		if( completionInfo == null || completionInfo.rewardState != (int)EMissionState.NotCompleted ) return completion;

		if ( completion != string.Empty ) completion += ";";
		completion += completionInfo == null ? 0 : completionInfo.key;
		completion += ",";
		completion += data.GetID();
		completion += ",";
		completion += data.GetTYPE();
		completion += ",";
		completion += addCount;
		completion += ",";
		completion += data.GetCONDITION();

		return completion;
	}

	private static string checkQuest( DataCompletion data, ECompletionType type, string condition, int addCount )
	{
		return checkMission( data, type, condition, addCount );
	}

	private static string checkFacebook( DataCompletion data, ECompletionType type, string condition, int addCount )
	{
		return checkMission( data, type, condition, addCount );
	}

	private static string checkPerfectClear(DataCompletion data, ECompletionType type, string condition, int addCount)
	{
		return checkMission(data, type, condition, addCount);
	}

	/// <summary>
	/// Boot-camp variant of checkMission. In both branches, daily entries are gated on the opening
	/// achievement's user reward state rather than its table COUNT. The matching branch has no '#'
	/// text conditions and relaxes matching only for AllyCount.
	/// </summary>
	private static string checkBootCamp(DataCompletion data, ECompletionType type, string condition, int addCount)
	{
		string completion = string.Empty;
		CompletionInfo completionInfo = null;

		uint dummy;
		if( uint.TryParse( data.GetCONDITION(), out dummy ) && dummy == 0 )
		{
			completionInfo = Root.Instance.UserInfo.GetCompletion( data.GetID() );
			if( completionInfo == null ) return completion;
			if( completionInfo.count >= data.GetCOUNT() ) return completion;
			if( data.GetTERM_TYPE() == (uint)ECompletionTermType.DAILY && data.GetOPEN_ACHIEVEMENT_ID() != null )
			{
				CompletionInfo openCompletion = Root.Instance.UserInfo.GetCompletion( data.GetOPEN_ACHIEVEMENT_ID().GetID() );
				if( openCompletion == null || openCompletion.rewardState == (int)EMissionState.NotCompleted )
					return completion;
			}
		}
		else
		{
			if( !uint.TryParse( data.GetCONDITION(), out dummy ) )
				dummy = GetIDByEnumID( (ECompletionType)data.GetTYPE(), data.GetCONDITION() );
			// Reported value; 0 matches any table value.
			uint required = uint.Parse( condition );

			// 동료 수 조건은 기준 이상이면 허용한다.
			if( required != 0 && dummy != required )
			{
				// For AllyCount a table value at or below the reported count passes, e.g. table 3
				// with reported 5; for every other type a mismatch fails.
				if( type != ECompletionType.AllyCount || dummy > required )
					return completion;
			}

			if( data.GetTERM_TYPE() == (uint)ECompletionTermType.DAILY && data.GetOPEN_ACHIEVEMENT_ID() != null )
			{
				CompletionInfo openCompletion = Root.Instance.UserInfo.GetCompletion( data.GetOPEN_ACHIEVEMENT_ID().GetID() );
				if( openCompletion == null || openCompletion.rewardState == (int)EMissionState.NotCompleted )
					return completion;
			}

			completionInfo = Root.Instance.UserInfo.GetCompletion( data.GetID() );
			if( completionInfo != null && completionInfo.rewardState != (int)EMissionState.NotCompleted ) return completion;
		}

		completion += completionInfo == null ? 0 : completionInfo.key;
		completion += ",";
		completion += data.GetID();
		completion += ",";
		completion += data.GetTYPE();
		completion += ",";
		completion += addCount;
		completion += ",";
		completion += data.GetCONDITION();

		return completion;
	}

	private static string checkSubQuest( DataCompletion data, ECompletionType type, string condition, int addCount )
	{
		return checkMission( data, type, condition, addCount );
	}

	// 가챠, 드랍 상품 획득 등 상품을 획득시 호출 전용 파라메터, condition은 2개까지 입력, 컴마로 구분
	public static string checkCompletion( ECompletionType type, string conditions )
	{
		// Ids in the comma list are counted, so "101,101,202" becomes 101 twice and 202 once, and
		// each distinct id is checked with its count as addCount.
		if( conditions == null || conditions == string.Empty ) return string.Empty;

		string completions = string.Empty;
		string[] categoryConditions = conditions.Split( ',' );

		Dictionary<string, int> split = new Dictionary<string, int>();
		for( int i=0; i<categoryConditions.Length; ++i )
		{
			if( split.ContainsKey( categoryConditions[i] ) )
				split[ categoryConditions[i] ]++;
			else
				split.Add( categoryConditions[i], 1 );
		}
		
		// Table lookups used below to derive grade-based reports for collected characters and
		// equipment.
		Dictionary<uint, DataActor> dataActor = DataActor.GetDicDataActor();
		Dictionary<uint, DataEquipment> dataEquipments = DataEquipment.GetDicDataEquipment();
		foreach( KeyValuePair<string, int> item in split )
		{
			string completion = checkCompletion( type, item.Key, item.Value );
			if( completion != string.Empty )
			{
				if ( completions != string.Empty ) 
					completions += ";";
				completions += completion;
			}


			// A collected character also reports CollectCharacterByGrade with its grade and the
			// same count. Ids missing from the actor table are skipped, and the ids must be
			// numeric for uint.Parse.
			if( type == ECompletionType.CollectCharacter )
			{
				DataActor actor;
				if( !dataActor.TryGetValue( uint.Parse( item.Key ), out actor ) )
					continue;

				uint grade = actor.GetGRADE();

				string strGrade = grade.ToString();
				string gradeCompletion = checkCompletion( ECompletionType.CollectCharacterByGrade, strGrade, item.Value );
				if( gradeCompletion != string.Empty )
				{
					if ( completions != string.Empty )
						completions += ";";
					completions += gradeCompletion;
				}
			}
			else if( type == ECompletionType.CollectItem )
			{
				// Only equipment ids produce CollectEquipmentByGrade; other goods, and equipment
				// ids missing from the table, are skipped.
				if( GameHelper.GetGoodsTypeByID( uint.Parse( item.Key ) ) != EGoodsType.Equipment )
					continue;

				DataEquipment equipment;
				if( !dataEquipments.TryGetValue( uint.Parse( item.Key ), out equipment ) )
					continue;

				uint grade = equipment.GetGRADE();

				string strGrade = grade.ToString();
				string gradeCompletion = checkCompletion( ECompletionType.CollectEquipmentByGrade, strGrade, item.Value );
				if( gradeCompletion != string.Empty )
				{
					if ( completions != string.Empty )
						completions += ";";
					completions += gradeCompletion;
				}
			}
		}

		if( completions == string.Empty ) return string.Empty;

		string realCompletion = string.Empty;

		// Records from the calls above can repeat an id, so they are merged on field 1. The count
		// fields are summed, and the key, type and condition of the first record are kept:
		// "0,5,3,2,0;0,5,3,1,0" becomes "0,5,3,3,0".
		Dictionary<string, STRUCT_COMPLETION> distinctCompletion = new Dictionary<string, STRUCT_COMPLETION>();
		string[] dummyCompletions = completions.Split( ';' );
		foreach( string dummyCompletion in dummyCompletions )
		{
			string[] dummyCompletionSplit = dummyCompletion.Split( ',' );
			if ( distinctCompletion.ContainsKey( dummyCompletionSplit[1] ) )
			{
				STRUCT_COMPLETION dummySCompletion;
				// The dictionary hands back a copy of the struct, so the summed copy has to be
				// stored again; here that is done by removing and re-adding the key.
				dummySCompletion = distinctCompletion[dummyCompletionSplit[1]];
				dummySCompletion.count += int.Parse( dummyCompletionSplit[3] );
				distinctCompletion.Remove( dummyCompletionSplit[1] );
				distinctCompletion.Add( dummyCompletionSplit[1], dummySCompletion );
			}
			else
			{
				STRUCT_COMPLETION dummySCompletion = new STRUCT_COMPLETION();
				dummySCompletion.key = uint.Parse( dummyCompletionSplit[0] );
				dummySCompletion.id = uint.Parse( dummyCompletionSplit[1] );
				dummySCompletion.type = int.Parse( dummyCompletionSplit[2] );
				dummySCompletion.count = int.Parse( dummyCompletionSplit[3] );
				dummySCompletion.condition = dummyCompletionSplit[4];
				distinctCompletion.Add( dummyCompletionSplit[1], dummySCompletion );
			}
		}

		// Rebuilds the string in the same five-field layout that Send and Distinct expect.
		foreach( KeyValuePair<string, STRUCT_COMPLETION> item in distinctCompletion )
		{
			if ( realCompletion != string.Empty )
				realCompletion += ";";
			realCompletion += item.Value.key;
			realCompletion += ",";
			realCompletion += item.Value.id;
			realCompletion += ",";
			realCompletion += item.Value.type;
			realCompletion += ",";
			realCompletion += item.Value.count;
			realCompletion += ",";
			realCompletion += item.Value.condition;
		}

		return realCompletion;
	}

	// 기간 제한 있는 임무 확인
	// 기간 조건에 해당하지 않는경우 false 리턴
	private static bool checkTimeCondition( DataCompletion data )
	{
		// Term types other than DAILY and WEEKLY, and entries missing either time, always pass.
		DateTime dateTime = TimeHelper.GetServerCurrentTime();
		switch( (ECompletionTermType)data.GetTERM_TYPE() )
		{
			case ECompletionTermType.DAILY	:
				// DAILY with both times is a fixed date window: a current server time before START
				// or after END fails.
				if( data.GetSTART_TIME() != null && data.GetEND_TIME() != null )
				{
					// The table strings are parsed with the invariant culture, so the device locale
					// does not affect them.
					if ( dateTime < Convert.ToDateTime(data.GetSTART_TIME(), System.Globalization.CultureInfo.InvariantCulture) )
					{
						return false;
					}
					
					if ( dateTime > Convert.ToDateTime(data.GetEND_TIME(), System.Globalization.CultureInfo.InvariantCulture) )
					{
						return false;
					}
				}
				break;
			case ECompletionTermType.WEEKLY	:		// Weekly는 start_time의 요일부터 다시 시작한다, 다른 요일에 종료 임무가 판단되도 start_time의 요일전까지 작동하지 않음, end_time의 요일이 End Point임.
				if( data.GetSTART_TIME() != null && data.GetEND_TIME() != null )
				{
					// Server setting for the weekly reset hour; the current time is moved back by
					// that many hours, so with a reset hour of 5, Tuesday 03:00 still counts as
					// Monday.
					int hour = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "completionWeeklyResetHour");
					DateTime convDateTime = TimeHelper.GetServerCurrentTime().AddSeconds(-(hour*3600));

					// Days are compared as DayOfWeek values, Sunday 0 through Saturday 6, so a day
					// passes only when start ≤ day ≤ end; Monday to Friday admits Wednesday but
					// not Saturday.
					DayOfWeek startDayOfWeek = StringToDayOfWeek( data.GetSTART_TIME() );
					if( startDayOfWeek < 0 )
						return false;
					DayOfWeek endDayOfWeek = StringToDayOfWeek( data.GetEND_TIME() );
					if( endDayOfWeek < 0 )
						return false;

					if ( convDateTime.DayOfWeek < startDayOfWeek )
					{
						return false;
					}
					
					if ( convDateTime.DayOfWeek > endDayOfWeek )
					{
						return false;
					}
				}
				break;
		}
		return true;
	}

	/// <summary>
	/// Matches exact, case-sensitive English day names; any other string yields Monday.
	/// </summary>
	private static DayOfWeek StringToDayOfWeek( string timestamp )
	{
		if( timestamp.Equals("Sunday") ) return DayOfWeek.Sunday;
		else if ( timestamp.Equals("Monday") ) return DayOfWeek.Monday;
		else if ( timestamp.Equals("Tuesday") ) return DayOfWeek.Tuesday;
		else if ( timestamp.Equals("Wednesday") ) return DayOfWeek.Wednesday;
		else if ( timestamp.Equals("Thursday") ) return DayOfWeek.Thursday;
		else if ( timestamp.Equals("Friday") ) return DayOfWeek.Friday;
		else if ( timestamp.Equals("Saturday") ) return DayOfWeek.Saturday;

		return DayOfWeek.Monday;
	}
	
	// 반복되는 조건 제거
	public static string Distinct( string completions )
	{
		// Keeps only the first record for each id, and later duplicates are dropped without adding
		// their counts. Segments with fewer than two fields, such as an empty one, are skipped; a
		// kept segment must still have five fields.
		Dictionary<string, STRUCT_COMPLETION> distinctCompletion = new Dictionary<string, STRUCT_COMPLETION>();
		string[] dummyCompletions = completions.Split( ';' );
		foreach( string dummyCompletion in dummyCompletions )
		{
			string[] dummyCompletionSplit = dummyCompletion.Split( ',' );
			if( dummyCompletionSplit.Length <= 1 )
				continue;

			if( !distinctCompletion.ContainsKey( dummyCompletionSplit[1] ) )
			{
				STRUCT_COMPLETION dummySCompletion = new STRUCT_COMPLETION();
				dummySCompletion.key = uint.Parse( dummyCompletionSplit[0] );
				dummySCompletion.id = uint.Parse( dummyCompletionSplit[1] );
				dummySCompletion.type = int.Parse( dummyCompletionSplit[2] );
				dummySCompletion.count = int.Parse( dummyCompletionSplit[3] );
				dummySCompletion.condition = dummyCompletionSplit[4];
				distinctCompletion.Add( dummyCompletionSplit[1], dummySCompletion );
			}
		}

		string realCompletion = string.Empty;
		foreach( KeyValuePair<string, STRUCT_COMPLETION> item in distinctCompletion )
		{
			if ( realCompletion != string.Empty )
				realCompletion += ";";
			realCompletion += item.Value.key;
			realCompletion += ",";
			realCompletion += item.Value.id;
			realCompletion += ",";
			realCompletion += item.Value.type;
			realCompletion += ",";
			realCompletion += item.Value.count;
			realCompletion += ",";
			realCompletion += item.Value.condition;
		}

		return realCompletion;
	}

	#region 클라이언트에서 직접 체크하는 임무들
	// 임무확인( 던전 클리어 관련됨 )
	public static string checkCompletionByClearDungeon()
	{
		// Reads the last clear from the play record; a clearDungeonID of 0 means there is nothing
		// to report.
		PlayRecordInfo playRecordInfo = GameDataManager.Instance.GetPlayRecordInfo();
		if( playRecordInfo.clearDungeonID == 0 )
		{
			return string.Empty;
		}
		DataDungeon dataDungeon;
		Dictionary<uint, DataDungeon> dictionaryDungeon = DataDungeon.GetDicDataDungeon();
		// The dungeon must be in the table. Its battle area's EVENT_TYPE picks ClearDungeon (0) or
		// ClearDaysDungeon (1), and any other value reports no clear record, with ClearCount as
		// the count.
		dictionaryDungeon.TryGetValue( playRecordInfo.clearDungeonID, out dataDungeon );

		string completion = string.Empty;

		// 던젼의 경우 이벤트타입을 비교해서 일반과 이벤트중 하나를 선택함.
		if( dataDungeon.GetBATTLEAREA_ID().GetEVENT_TYPE() == 0 )
		{
			completion = checkCompletion( ECompletionType.ClearDungeon, playRecordInfo.clearDungeonID.ToString(), playRecordInfo.ClearCount );
		}
		else if( dataDungeon.GetBATTLEAREA_ID().GetEVENT_TYPE() == 1 )
		{
			completion = checkCompletion( ECompletionType.ClearDaysDungeon, playRecordInfo.clearDungeonID.ToString(), playRecordInfo.ClearCount );
		}
		

		// Characters obtained in the run go through the multi-id overload, which also adds the
		// grade reports.
		string characterCompletion = checkCompletion( ECompletionType.CollectCharacter, playRecordInfo.GetCharacterIDString() );
		if( characterCompletion != string.Empty )
		{
			if ( completion != string.Empty ) completion += ";";
			completion += characterCompletion;
		}

		// Items are reported with condition "0" and the collected count; a reported 0 matches any
		// numeric table condition.
		string itemCompletion = checkCompletion( ECompletionType.CollectItem, "0", playRecordInfo.CollectItemCount );
		if( itemCompletion != string.Empty )
		{
			if ( completion != string.Empty ) completion += ";";
			completion += itemCompletion;
		}

		DataDungeon curDataDungeon;
		DataDungeon.GetDicDataDungeon().TryGetValue( playRecordInfo.clearDungeonID, out curDataDungeon );
		// The level is predicted from current Exp plus the dungeon's stamina cost before the
		// server answers.
		int expAmount = curDataDungeon.GetCOST_STAMINA();
		int calLevel = GameHelper.CalculateLevel( 1100000u, Root.Instance.UserInfo.Exp + expAmount );
		string levelCompletion = checkCompletion( ECompletionType.UserLevel, calLevel.ToString(), 1 );
		if( levelCompletion != string.Empty )
		{
			if( completion != string.Empty ) completion += ";";
			completion += levelCompletion;
		}

		// 파티 시스템
		if( Root.Instance.UserInfo.GetCurrentDeckInfo().PartySkillID != 0 )
		{
			// Reports use of the current deck's party skill, only when one is set.
			string partyCompletion = checkCompletion( ECompletionType.PartySystem, Root.Instance.UserInfo.GetCurrentDeckInfo().PartySkillID.ToString(), 1 );
			if( partyCompletion != string.Empty )
			{
				if( completion != string.Empty ) completion += ";";
				completion += partyCompletion;
			}
		}

		// 동맹 소환 사용
		AllyInfo allyInfo = GameDataManager.Instance.GetBattleInfo().AllyInfo;
		if( allyInfo != null )
		{
			if( allyInfo.IsSummonAlly && allyInfo.AllyInfoType == AllyInfo.AllyType.NORMAL )	// 친구 소환 하고 클리어 할때.
			{
				string allyCompletion = checkCompletion( ECompletionType.ClearDungeonWithAlly, "1", 1 );
				if( allyCompletion != string.Empty )
				{
					if( completion != string.Empty ) completion += ";";
					completion += allyCompletion;
				}
			}
		}

		return completion;
	}

	/// <summary>
	/// Reports one use of each of the three dungeon buff types, each with condition "0".
	/// </summary>
	public static string checkBuff()
	{
		string completion = string.Empty;

		string buffCompletion = checkCompletion( ECompletionType.BuffDungeonUserExp, "0", 1 );
		if( buffCompletion != string.Empty )
		{
			if ( completion != string.Empty ) completion += ";";
			completion += buffCompletion;
		}

		string buff2Completion = checkCompletion( ECompletionType.BuffDungeonCharacterExp, "0", 1 );
		if( buff2Completion != string.Empty )
		{
			if ( completion != string.Empty ) completion += ";";
			completion += buff2Completion;
		}

		string buff3Completion = checkCompletion( ECompletionType.BuffDungeonGold, "0", 1 );
		if( buff3Completion != string.Empty )
		{
			if ( completion != string.Empty ) completion += ";";
			completion += buff3Completion;
		}

		return completion;
	}
	#endregion

	// 미션리스트에 추가
	public static void AddCompletionPopup( string title, EGoodsType rewardType, string rewardValue, string count, string desc = "" )
	{
		// Both overloads do the same bookkeeping: bump the unconfirmed counter, tell menus to
		// refresh, mark the mission list for rebuild, and queue a popup. This one queues only the
		// title and desc.
		MailInfo.notConfirmCount++;
		// 미션 메뉴 알림... 
		Messenger.Broadcast( "RefreshButtonMenuNotice", MessengerMode.DONT_REQUIRE_LISTENER );

		UIMission.IsReSetMissionList = true;
		UIMissionPopup.queue.Enqueue( new UIMissionPopup.Raw( title, desc ) );
	}

	public static void AddCompletionPopup( uint id )
	{
		MailInfo.notConfirmCount++;
		// 미션 메뉴 알림... 
		Messenger.Broadcast( "RefreshButtonMenuNotice", MessengerMode.DONT_REQUIRE_LISTENER );

		UIMission.IsReSetMissionList = true;
		// This overload queues the completion id for the popup instead of text.
		UIMissionPopup.queue.Enqueue( new UIMissionPopup.Raw( id ) );
	}

	/// <summary>
	/// Resolves a table condition name to a numeric id for a given type. Table-backed types use
	/// their table's lookup, while grade, arena and goods types match an enum member's name.
	/// CollectItem and GoogleQuest always give 0, and unmatched names or unlisted types log an
	/// error and return 0.
	/// </summary>
	public static uint GetIDByEnumID( ECompletionType type, string enumID )
	{
		switch( type )
		{
			case ECompletionType.ClearDungeon		:
			case ECompletionType.ClearRaid			:
			case ECompletionType.ClearDaysDungeon	:
			case ECompletionType.ClearMultiRaid		:
			case ECompletionType.ClearSingleRaid	: return DataDungeon.GetIDByEnumID( enumID );

			case ECompletionType.CollectCharacter	: return DataActor.GetIDByEnumID( enumID );

			case ECompletionType.CollectCharacterByGrade:
			case ECompletionType.UpgradeCharacter	:
			case ECompletionType.CombineCharacter	:
			{
				// The name must equal the member's ToString() exactly; for example, "D" returns
				// the numeric value of EGrade.D.
				for( EGrade i=EGrade.D; i<EGrade.COUNT; ++i )
				{
					if( i.ToString().Equals( enumID ) )
						return (uint)i;
				}
			}
			break;

			case ECompletionType.CollectItem		: return 0;
			case ECompletionType.CollectMaterial	: return DataMaterial.GetIDByEnumID( enumID );
			case ECompletionType.CollectEquipment	: return DataEquipment.GetIDByEnumID( enumID );
			case ECompletionType.CollectEquipmentByGrade:
			case ECompletionType.UpgradeEquipment	:
			{
				for( EEquipItemGrade i=EEquipItemGrade.Normal; i<=EEquipItemGrade.Legendary; ++i )
				{
					if( i.ToString().Equals( enumID ) )
						return (uint)i;
				}
			}
			break;

			case ECompletionType.EnterArena:
			case ECompletionType.VictoryArena:
			case ECompletionType.DefeatArena:
			{
				for( EArenaResultType i=EArenaResultType.Win; i<=EArenaResultType.Lose; ++i )
				{
					if( i.ToString().Equals( enumID ) )
						return (uint)i;
				}
			}
			break;

			case ECompletionType.ArenaTitle:
			{
				for( EArenaTitle i=EArenaTitle.Novice; i<=EArenaTitle.SSS; ++i )
				{
					if( i.ToString().Equals( enumID ) )
						return (uint)i;
				}
			}
			break;

			case ECompletionType.SendPresent:
			{
				for( EGoodsType i=EGoodsType.Gold; i<=EGoodsType.Item; ++i )
				{
					if( i.ToString().Equals( enumID ) )
						return (uint)i;
				}
			}
			break;

			case ECompletionType.BuyShop: return DataShop.GetIDByEnumID( enumID );

			case ECompletionType.PartySystem: return DataPartySkillGroup.GetIDByEnumID( enumID );

			case ECompletionType.GoogleQuest: return 0;
		}
		
		UnityEngine.Debug.LogError( string.Format( "Unknown completion type : {0}, enum_id : {1}", type, enumID ) );
		return 0;
	}

	public static void Send( string checkCompletions )
	{
		// Empty input sends nothing; otherwise Distinct keeps one record per id before a single
		// no-retry call to the server.
		if ( checkCompletions == string.Empty ) return;
		
		checkCompletions = Distinct( checkCompletions );
		
		NetworkManager.Instance.CallNoRetry( OnNetworkCallback_CheckCompletions, "CompletionService.checkCompletions", checkCompletions );
	}
	
	public static void OnNetworkCallback_CheckCompletions( Hashtable result )
	{
		// 완료된 임무에 대한 팝업메시지를 표시한다.
		List<string> completedMissionID = new List<string>();
		// Each server entry carries completionKey, completionID and count; entries for ids the
		// user does not hold are skipped.
		ArrayList dummyArray = (ArrayList) result[ "resultCompletions" ];
		if( dummyArray != null )
		{
			for( int i=0; i<dummyArray.Count; ++i )
			{
				Hashtable dummyHash = (Hashtable)dummyArray[i];

				uint completionKey = 0;
				completionKey = uint.Parse( dummyHash[ "completionKey" ].ToString() );

				uint dummyID = uint.Parse( dummyHash[ "completionID" ].ToString() );

				CompletionInfo dummyInfo = Root.Instance.UserInfo.GetCompletion( dummyID );
				if( dummyInfo == null )
					continue;
				// GoogleQuest entries are not updated locally and always go to the popup list.
				// Other entries take the server key and count, and are completed locally when they
				// become Acceptable.
				if( dummyInfo.type != (int)ECompletionType.GoogleQuest )
				{
					dummyInfo.updateCompletion( completionKey, int.Parse( dummyHash[ "count" ].ToString() ) );
					if( dummyInfo.rewardState == (int)EMissionState.Acceptable )
					{
						Root.Instance.UserInfo.completeCompletion( dummyInfo.id );
						completedMissionID.Add( dummyInfo.id.ToString() );
					}
				}
				else
				{
					completedMissionID.Add( dummyInfo.id.ToString() );
				}
			}
		}
		
		// 완료된 임무 임시 팝업
		if( completedMissionID.Count != 0 )
		{
			for( int i=0; i<completedMissionID.Count; ++i )
			{
				uint id = uint.Parse( completedMissionID[i] );
				CompletionInfo completionInfo = Root.Instance.UserInfo.GetCompletion( id );
				if( completionInfo == null )
					continue;
				// Popups are skipped for completions with no reward or of type CompleteGuide; a
				// record without a table entry still gets one.
				if( completionInfo.dataCompletion != null )
				{
					if( completionInfo.dataCompletion.GetREWARD_TYPE() == (uint)EGoodsType.None )
						continue;
					if( completionInfo.dataCompletion.GetTYPE() == (uint)ECompletionType.CompleteGuide )// 가이드의 경우 별도 처리하므로 무시함.
						continue;
				}
				AddCompletionPopup( id );
			}
			
		}
		UIMissionPopup.TurnUp();
		
		int curLevel = Root.Instance.UserInfo.Level;
		// Server experience replaces the local value and arrives boxed as a long; comparing Level
		// before and after decides whether a level-up happened.
		Root.Instance.UserInfo.Exp = (int)((long)result[ "userExp" ]);
		// 레벨이 증가했다면 팝업을 표시 할 수 있도록 하자.
		if( Root.Instance.UserInfo.Level > curLevel )
		{
			// On level-up, stamina is taken from the response and the stamina push is rescheduled
			// if enabled. A UserLevel check for the new level is then sent, and its answer returns
			// through this same callback.
			Root.Instance.UserInfo.Stamina = (int)((long)result[ "stamina" ]);
			if( SettingPrefs.Instance.LocalPushAlarm)
			{
				LocalPush.GetInstance().RechargedStaminaPushOn();
			}

			Messenger.Broadcast( "OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER );
			Messenger<UILevelUpDialog.ELevelUp, int, int>.Broadcast("OnShowLevelUp", UILevelUpDialog.ELevelUp.User, curLevel, Root.Instance.UserInfo.Level );
			
			// 레벨조건에 대한 completion도 체크 해준다.
			string level = checkCompletion( ECompletionType.UserLevel, Root.Instance.UserInfo.Level.ToString(), 1 );
			Send( level );
		}
		
		// The tutorial ends with its last mission.
		List<CompletionInfo> tutorial = Root.Instance.UserInfo.GetCompletionByCategory( (uint)ECompletionCategory.MISSION ).FindAll( c => CompletionInfo.IsTutorial( c.id ) );
		// The tutorial is marked done once at least one MISSION-category tutorial record exists
		// and none is still NotCompleted. The flag then changes which ids checkCompletion accepts.
		if( !Root.Instance.UserInfo.isCompleteTutorial && tutorial.Count > 0 && tutorial.TrueForAll( c => c.rewardState != (int)EMissionState.NotCompleted ) )
		{
			Root.Instance.UserInfo.isCompleteTutorial = true;
			UIMission.IsReSetMissionList = true;
			Messenger.Broadcast( "OnCompleteTutorial", MessengerMode.DONT_REQUIRE_LISTENER );
		}
		
		// These broadcasts run on every response, even one with no completions.
		Messenger.Broadcast( "RefreshInfo", MessengerMode.DONT_REQUIRE_LISTENER );
		Messenger.Broadcast("OnUpdateCompletion", MessengerMode.DONT_REQUIRE_LISTENER );
		Messenger.Broadcast("RefreshServeQuest", MessengerMode.DONT_REQUIRE_LISTENER );
	}

	/// <summary>
	/// True only for Episode-category MovePage entries that reward a Guide; unknown ids log an
	/// error and return false.
	/// </summary>
	public static bool CheckGuideCompletion( uint id )
	{
		DataCompletion data = DataCompletion.GetByID( id );

		if( data == null )
		{
			UnityEngine.Debug.LogError( "completion is null!!!" );
			return false;
		}
		
		if( data.GetCATEGORY() == (uint)ECompletionCategory.Episode
		   && data.GetTYPE() == (uint)ECompletionType.MovePage
		   && data.GetREWARD_TYPE() == (uint)EGoodsType.Guide )
		{
			return true;
		}

	    return false;
	}
}
