/*
 * One page of albums for a category or tag, with paging counts inherited from ListBase.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class AlbumList:ListBase
    {
        [JsonProperty(PropertyName = "category_id")]
        public int CategoryId { get; set; }
        [JsonProperty(PropertyName = "tag_name")]
        public string TagName { get; set; }

        [JsonProperty(PropertyName = "albums")]
        public List<Album> Albums { get; set; }
    }

}
