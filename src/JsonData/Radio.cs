/*
 * Describes one radio station read from JSON: its id, kind, name, cover image and stream URL, each
 * mapped from the JSON name in its attribute.
 */
using Newtonsoft.Json;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class Radio
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "kind")]
        public string Kind { get; set; }

        [JsonProperty(PropertyName = "radio_name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "cover_url_large")]
        public string CoverUrl { get; set; }

        [JsonProperty(PropertyName = "rate24_aac_url")]
        public string PlayUrl { get; set; }
    }
}
