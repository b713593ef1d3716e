/*
 * Paging counts shared by the album, radio and track list responses, mapped from their JSON names.
 */
using Newtonsoft.Json;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class ListBase
    {
        [JsonProperty(PropertyName = "total_page")]
        public int TotalPage { get; set; }

        [JsonProperty(PropertyName = "total_count")]
        public int TotalCount { get; set; }

        [JsonProperty(PropertyName = "current_page")]
        public int CurruntPage { get; set; }
    }
}
