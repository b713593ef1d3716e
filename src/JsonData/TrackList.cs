/*
 * One page of tracks for a category or tag, with paging counts inherited from ListBase.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class TrackList:ListBase
    {
        [JsonProperty(PropertyName = "category_id")]
        public int CategoryId { get; set; }
        [JsonProperty(PropertyName = "tag_name")]
        public string TagName { get; set; }

        [JsonProperty(PropertyName = "tracks")]
        public List<Track> Tracks { get; set; }
    }
}
