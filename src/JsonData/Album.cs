/*
 * Describes one album entry read from JSON through Json.NET attribute names. Index has no
 * attribute, so Json.NET matches it by its own name or leaves it 0.
 */
using Newtonsoft.Json;
using System;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class Album
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }
        [JsonProperty(PropertyName = "kind")]
        public string Kind { get; set; }
        [JsonProperty(PropertyName = "category_id")]
        public int CategoryId { get; set; }

        [JsonProperty(PropertyName = "album_title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "cover_url_small")]
        public string CoverUrl { get; set; }

        public int Index { get; set; }
    }
}
