/*
 * Describes one track read from JSON, with equality on Id and a field-by-field Clone used when
 * albums are copied. Two WPF value converters for display sit beside it. One formats a duration
 * given in seconds, and the other maps an index to 1, 2 or 3 by range.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Data;

namespace Evritra.Voice.XmlyModel.JsonData
{
    public class Track
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "kind")]
        public string Kind { get; set; }

        [JsonProperty(PropertyName = "category_id")]
        public int CategoryId { get; set; }

        [JsonProperty(PropertyName = "track_title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "track_tags")]
        public string TagName { get; set; }

        /// <summary>
        /// Has no attribute, so Json.NET fills it only from a JSON key matching the property name.
        /// </summary>
        public string CoverUrl { get; set; }

        [JsonProperty(PropertyName = "play_url_32")]
        public string PlayUrl { get; set; }

        [JsonProperty(PropertyName = "duration")]
        public int Duration { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Copies every property by hand, so a new property must be added here or clones will lose
        /// it.
        /// </summary>
        public Track Clone()
        {
            return new Track
            {
                Id = this.Id,
                Kind = this.Kind,
                CategoryId = this.CategoryId,
                Title = this.Title,
                TagName = this.TagName,
                CoverUrl = this.CoverUrl,
                PlayUrl = this.PlayUrl,
                Duration = this.Duration,
                Index = this.Index
            };

        }

        /// <summary>
        /// Equality is by Id alone. The object casts keep the null checks from calling this
        /// operator again.
        /// </summary>
        public static bool operator ==(Track track1, Track track2)
        {
            if ((object)track1 == null && (object)track2 == null) return true;
            if ((object)track1 == null || (object)track2 == null) return false;
            return track1.Id == track2.Id;
        }

        public static bool operator !=(Track track1, Track track2)
        {
            if ((object)track1 == null && (object)track2 == null) return false;
            if ((object)track1 == null || (object)track2 == null) return true;
            return track1.Id != track2.Id;
        }

        protected bool Equals(Track other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Track)obj);
        }
    }

    public class DurationConverter : IValueConverter
    {
        /// <summary>
        /// Treats value as whole seconds and throws if it is not a boxed int. From an hour up it
        /// uses the general short format, so 3725 gives 1:02:05. Below an hour, 125 gives 2:05. The
        /// culture argument is not used.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var duration = (int)value;
            if (duration >= 3600)
                return TimeSpan.FromSeconds(duration).ToString("g");
            return TimeSpan.FromSeconds(duration).ToString("m\\:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class IndexConverter : IValueConverter
    {
        /// <summary>
        /// Buckets an int: below 100 gives 1, negatives included; 100 to 999 gives 2; 1000 and
        /// above gives 3. For example, 42 gives 1, 250 gives 2 and 1500 gives 3.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var index = (int)value;
            if (index < 100)
                return 1;
            if (index < 1000)
                return 2;
            return 3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
