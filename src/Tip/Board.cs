/*
 * Holds paging state for a board of postings kept by key, with an optional sorted view. The two
 * write-only setters raise isForceReset when the page actually changes or the request index
 * becomes zero. ResetPosition consumes that flag, resetting a draggable panel only once per raise.
 */
using UnityEngine;
using System.Collections.Generic;
using RatingBoard;

namespace Tip
{
	public class Board
	{
		public int countPerPage;
		public int pageIndex { get; private set; }
		public int changePageIndex { 
			set {
				// Clamps into the valid page range: with totalPageCount 5, a value of 7 becomes 4;
				// with no pages, any value becomes 0.
				value = Mathf.Clamp(value, 0, totalPageCount <= 0 ? 0 : totalPageCount -1);
				// The setter only ever raises the flag; it is lowered only in ResetPosition.
				if( !isForceReset ) isForceReset = pageIndex != value;
				pageIndex = value;
			}
		}
		public int totalPageCount;

		public int requestIndex { get; private set; }
		public int changeRequestIndex { 
			set {
				if( requestIndex != value ) { requestIndex = value; }
				if( !isForceReset ) isForceReset = requestIndex == 0;
			}
		}

		public bool isLastPosting = true;

		public Dictionary<uint, Posting> postings = new Dictionary<uint, Posting>();
		public List<KeyValuePair<uint, Posting>> sortedList = null;
		public bool isForceReset { get; private set; }

		public Board(int countPerPage)
		{
			this.countPerPage = countPerPage;
		}
		
		public void ResetPosition (UIDraggablePanel ui)
		{
			if(isForceReset)
			{
				ui.ResetPosition();
				isForceReset = false;
			}
		}
		
		public Order order { get; private set; }
		
	}
}
