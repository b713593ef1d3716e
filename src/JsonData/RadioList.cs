/*
 * One page of radio stations, with paging counts from ListBase.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class RadioList:ListBase
    {
        [JsonProperty(PropertyName = "radios")]
        public List<Radio> Radios { get; set; }
    }
}
