/*
 * Holds the slot values of a voice query and turns them into one search string. Keyword maps to
 * JSON and never reads back as null. QueryString prefers the specific slots and uses Keyword only
 * when all of them are empty.
 */
using Newtonsoft.Json;
using System;

namespace Evritra.Voice.XmlyModel
{
    public class Slots
    {
        /// <summary>
        /// 喜马拉雅语音助手中有意义的词组（除 单字，多个音人分类，版权方，路由值外的词槽），关键字区分大小写
        /// </summary>
        private string _keyword;
        [JsonProperty(PropertyName = "keyword")]
        public string Keyword
        {
            get
            {
                return this._keyword ?? string.Empty;
            }
            // Every "&" becomes a space. Replace swaps all occurrences at once, so the loop ends
            // after one pass. Null is stored as is and read back as empty.
            set
            {
                this._keyword = value;
                // SASS不能接受“&”
                while (_keyword != null && _keyword.Contains("&"))
                {
                    _keyword = _keyword.Replace("&", " ");
                }
            }
        }

        /// <summary>
        /// 喜马拉雅语音助手中音频分类，关键字区分大小写
        /// </summary>
        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        /// <summary>
        /// 专辑或音频的创作者和主播，关键字区分大小写
        /// </summary>
        [JsonProperty(PropertyName = "artist")]
        public string Artist { get; set; }

        /// <summary>
        /// 广播节目，关键字区分大小写
        /// </summary>
        [JsonProperty(PropertyName = "program")]
        public string Program { get; set; }

        /// <summary>
        /// 文章的作者，仅用于绕口令和歌词，关键字区分大小写
        /// </summary>
        [JsonProperty(PropertyName = "author")]
        public string Author { get; set; }

        /// <summary>
        /// 专辑或音频的名称，关键字区分大小写
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Appends Category, Artist, Program, Author and Title in that order, each non-empty one
        /// followed by a space, then trims. Artist "A" with Title "B" gives "A B". When the slots
        /// hold only whitespace, such as Category " ", the trimmed result is empty and Keyword is
        /// used instead.
        /// </summary>
        public string QueryString
        {
            get
            {
                string query = string.Empty;
                if (!string.IsNullOrEmpty(this.Category))
                {
                    query = query + this.Category + " ";
                }
                if (!string.IsNullOrEmpty(this.Artist))
                {
                    query = query + this.Artist + " ";
                }
                if (!string.IsNullOrEmpty(this.Program))
                {
                    query = query + this.Program + " ";
                }
                if (!string.IsNullOrEmpty(this.Author))
                {
                    query = query + this.Author + " ";
                }
                if (!string.IsNullOrEmpty(this.Title))
                {
                    query = query + this.Title + " ";
                }
                if (string.IsNullOrEmpty(query.Trim()))
                {
                    query = this.Keyword;
                }
                return query.Trim();
            }
        }
    }
}
