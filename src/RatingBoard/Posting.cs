/*
 * Holds one board post: the author's key, nickname and level, the like count, text and date, plus
 * paging and rank fields.
 */
using UnityEngine;

namespace RatingBoard
{
    public class Posting
    {
        public uint userKey;
        public string nickName;
        public int level;
        public int like;
        
        public string text;
        public System.DateTime date;

        public int requestPage;

        public int highRank;
        
        public Posting()
        {}

        /// <summary>
        /// Fills only the author fields, like count and date; text, requestPage and highRank keep
        /// their defaults.
        /// </summary>
        public Posting(uint userKey, string nickName, int level, int like, System.DateTime date)
        {
            this.userKey = userKey;
            this.nickName = nickName;
            this.level = level;
            this.like = like;
            this.date = date;
        }
    }
}
