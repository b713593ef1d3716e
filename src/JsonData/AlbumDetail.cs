/*
 * Holds an album with its track collection, deserialized from JSON. Two albums count as equal
 * exactly when their Id values match. The operators, Equals and GetHashCode all use Id alone, so
 * they agree with each other. Copy refreshes an instance in place and keeps the same
 * ObservableCollection object for anything bound to it.
 */
using Evritra.Voice.XmlyCommon;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class AlbumDetail
    {
        [JsonProperty(PropertyName = "album_id")]
        public int Id { get; set; }
        [JsonProperty(PropertyName = "category_id")]
        public int CategoryId { get; set; }

        [JsonProperty(PropertyName = "album_title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "cover_url_small")]
        public string CoverUrl { get; set; }

        [JsonProperty(PropertyName = "total_count")]
        public int Count { get; set; }

        [JsonProperty(PropertyName = "tracks")]
        public ObservableCollection<Track> Tracks { get; set; }

        /// <summary>
        /// Casting to object makes the null checks compare references instead of recursing into
        /// this operator.
        /// </summary>
        public static bool operator ==(AlbumDetail album1, AlbumDetail album2)
        {
            if ((object)album1 == null && (object)album2 == null) return true;
            if ((object)album1 == null || (object)album2 == null) return false;
            return album1.Id == album2.Id;
        }

        public static bool operator !=(AlbumDetail album1, AlbumDetail album2)
        {
            if ((object)album1 == null && (object)album2 == null) return false;
            if ((object)album1 == null || (object)album2 == null) return true;
            return album1.Id != album2.Id;
        }

        protected bool Equals(AlbumDetail other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((AlbumDetail)obj);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Does nothing when the Id already matches, even if other fields differ. Both Tracks
        /// collections must be non-null. The target is cleared and refilled with clones, so the two
        /// albums share no Track objects.
        /// </summary>
        public void Copy(AlbumDetail album)
        {
            if (this.Id == album.Id) return;
            this.Id = album.Id;
            this.CategoryId = album.CategoryId;
            this.Title = album.Title;
            this.CoverUrl = album.CoverUrl;
            this.Count = album.Count;
            this.Tracks.Clear();
            foreach (var item in album.Tracks)
            {
                this.Tracks.Add(item.Clone());
            }
        }

    }
}
