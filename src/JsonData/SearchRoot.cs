/*
 * Top-level search response holding album, radio and track lists. A list absent from the JSON
 * stays null.
 */
using Newtonsoft.Json;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class SearchRoot
    {
        [JsonProperty(PropertyName = "album_list")]
        public AlbumList Album_List { get; set; }

        [JsonProperty(PropertyName = "radio_list")]
        public RadioList Radio_List { get; set; }

        [JsonProperty(PropertyName = "track_list")]
        public TrackList Track_List { get; set; }

    }
}
