/*
 * Checks the JSON data types. SearchRoot and AlbumDetail are read with Newtonsoft.Json from
 * snake_case keys, and the tests also cover AlbumDetail.Copy, cloning and equality by Id, Slots
 * keyword cleaning and query building, and PlayRecord cloning. The JSON uses single quotes, which
 * Newtonsoft.Json accepts. The first entry in each list carries only an id and a title, so field
 * mapping is checked on the second entries.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Evritra.Voice.XmlyModel.JsonData;
using Newtonsoft.Json;
using Xunit;

namespace Evritra.Voice.XmlyModel.Tests
{
    public class ModelTests
    {
        [Fact]
        public void SearchRootReadsAlbumsRadiosAndTracksWithPaging()
        {
            // The radio list has only a total count. The assertions tie album_title to Title,
            // cover_url_small and cover_url_large to CoverUrl, rate24_aac_url and play_url_32 to
            // PlayUrl, and track_tags to TagName.
            const string json = @"{
  'album_list': { 'total_page': 3, 'total_count': 25, 'current_page': 1, 'category_id': 6, 'tag_name': 'kids',
    'albums': [ { 'id': 11, 'album_title': 'First' },
                { 'id': 12, 'kind': 'album', 'category_id': 6, 'album_title': 'Second', 'cover_url_small': 'a2.jpg' } ] },
  'radio_list': { 'total_count': 2,
    'radios': [ { 'id': 21, 'radio_name': 'News' },
                { 'id': 22, 'kind': 'radio', 'radio_name': 'Music', 'cover_url_large': 'r2.jpg', 'rate24_aac_url': 'r2.aac' } ] },
  'track_list': { 'total_page': 2, 'current_page': 2, 'category_id': 3, 'tag_name': 'story',
    'tracks': [ { 'id': 31, 'track_title': 'One' },
                { 'id': 32, 'kind': 'track', 'category_id': 3, 'track_title': 'Two', 'track_tags': 'b', 'play_url_32': 't2.mp3', 'duration': 3700 } ] }
}";
            var root = JsonConvert.DeserializeObject<SearchRoot>(json);

            var albums = root.Album_List;
            // Checks four paging ints at once: total_page 3, total_count 25, current_page 1 and
            // category_id 6.
            Assert.Equal(new[] { 3, 25, 1, 6 }, new[] { albums.TotalPage, albums.TotalCount, albums.CurruntPage, albums.CategoryId });
            Assert.Equal("kids", albums.TagName);
            Assert.Equal(new[] { 11, 12 }, albums.Albums.Select(album => album.Id));
            var album2 = albums.Albums[1];
            Assert.Equal(new[] { "album", "Second", "a2.jpg" }, new[] { album2.Kind, album2.Title, album2.CoverUrl });
            Assert.Equal(6, album2.CategoryId);

            Assert.Equal(2, root.Radio_List.TotalCount);
            Assert.Equal(new[] { 21, 22 }, root.Radio_List.Radios.Select(radio => radio.Id));
            var radio2 = root.Radio_List.Radios[1];
            Assert.Equal(new[] { "radio", "Music", "r2.jpg", "r2.aac" }, new[] { radio2.Kind, radio2.Name, radio2.CoverUrl, radio2.PlayUrl });

            var tracks = root.Track_List;
            Assert.Equal(new[] { 2, 2, 3 }, new[] { tracks.TotalPage, tracks.CurruntPage, tracks.CategoryId });
            Assert.Equal("story", tracks.TagName);
            Assert.Equal(new[] { 31, 32 }, tracks.Tracks.Select(track => track.Id));
            var track2 = tracks.Tracks[1];
            Assert.Equal(new[] { "track", "Two", "b", "t2.mp3" }, new[] { track2.Kind, track2.Title, track2.TagName, track2.PlayUrl });
            Assert.Equal(new[] { 3, 3700 }, new[] { track2.CategoryId, track2.Duration });
        }

        [Fact]
        public void AlbumDetailReadsItsTracks()
        {
            // An album detail is keyed by album_id rather than id, and its total_count becomes
            // Count.
            const string json = @"{ 'album_id': 7, 'category_id': 2, 'album_title': 'Tales', 'cover_url_small': 'a7.jpg', 'total_count': 2,
  'tracks': [ { 'id': 71, 'track_title': 'Part 1' }, { 'id': 72, 'track_title': 'Part 2' } ] }";
            var album = JsonConvert.DeserializeObject<AlbumDetail>(json);

            Assert.Equal(new[] { 7, 2, 2 }, new[] { album.Id, album.CategoryId, album.Count });
            Assert.Equal(new[] { "Tales", "a7.jpg" }, new[] { album.Title, album.CoverUrl });
            Assert.Equal(new[] { "Part 1", "Part 2" }, album.Tracks.Select(track => track.Title));
            Assert.Equal(72, album.Tracks[1].Id);
        }

        /// <summary>
        /// Builds an album whose derived fields make copies easy to trace. For id 2 and title
        /// "source", CategoryId is 102 and CoverUrl is "source.jpg", and Count equals the number of
        /// track ids.
        /// </summary>
        private static AlbumDetail NewAlbum(int id, string title, params int[] trackIds)
        {
            var album = new AlbumDetail { Id = id, CategoryId = id + 100, Title = title, CoverUrl = title + ".jpg", Count = trackIds.Length, Tracks = new ObservableCollection<Track>() };
            foreach (var trackId in trackIds)
                album.Tracks.Add(new Track { Id = trackId, Title = "track " + trackId });
            return album;
        }

        [Fact]
        public void AlbumDetailCopyTakesFieldsAndClonesTracksUnlessTheIdIsTheSame()
        {
            var source = NewAlbum(2, "source", 21, 22);
            var target = NewAlbum(1, "target", 11);

            // Copy takes every field from an album with another Id. The resulting Tracks compare
            // equal by Id but hold cloned Track objects, not the source's own.
            target.Copy(source);
            Assert.Equal(2, target.Id);
            Assert.Equal(102, target.CategoryId);
            Assert.Equal("source", target.Title);
            Assert.Equal("source.jpg", target.CoverUrl);
            Assert.Equal(2, target.Count);
            Assert.Equal(source.Tracks, target.Tracks);
            Assert.NotSame(source.Tracks[0], target.Tracks[0]);
            Assert.Equal("track 22", target.Tracks[1].Title);

            // Copying from an album with the same Id, 2, leaves the target unchanged: the title
            // stays "source" and both tracks remain.
            var sameId = NewAlbum(2, "other", 99);
            target.Copy(sameId);
            Assert.Equal("source", target.Title);
            Assert.Equal(2, target.Tracks.Count);
        }

        [Fact]
        public void TrackAndAlbumDetailCompareByIdAndHandleNulls()
        {
            Track nullTrack = null;
            AlbumDetail nullAlbum = null;
            var track = new Track { Id = 5, Title = "a" };

            // Equality looks only at Id, so tracks with Id 5 and titles "a" and "b" are equal.
            Assert.True(track == new Track { Id = 5, Title = "b" });
            Assert.True(track != new Track { Id = 6 });
            Assert.True(track.Equals(track.Clone()));
            // The operators accept null on either side: a track never equals null, and two nulls
            // compare equal.
            Assert.False(track == nullTrack);
            Assert.True(track != nullTrack);
            Assert.True(nullTrack == null);
            Assert.False(nullTrack != null);

            Assert.True(NewAlbum(3, "a") == NewAlbum(3, "b"));
            Assert.True(NewAlbum(3, "a") != NewAlbum(4, "a"));
            Assert.False(NewAlbum(3, "a") == nullAlbum);
            Assert.True(nullAlbum != NewAlbum(3, "a"));
            Assert.True(nullAlbum == null);
            Assert.False(nullAlbum != null);
        }

        [Fact]
        public void KeywordReplacesAmpersandsAndReadsEmptyWhenUnset()
        {
            var slots = new Slots();
            // An unset Keyword reads as an empty string, not null.
            Assert.Equal(string.Empty, slots.Keyword);
            slots.Keyword = "rock&&roll&";
            // Each & becomes one space, so "rock&&roll&" keeps its length of 11.
            Assert.Equal("rock  roll ", slots.Keyword);
        }

        [Fact]
        public void QueryStringJoinsFilledFieldsInOrderElseGivesKeyword()
        {
            var slots = new Slots { Keyword = "fallback", Category = "cat", Artist = "art", Program = "prog", Author = "auth", Title = "title" };
            // Filled fields are joined with single spaces in the order Category, Artist, Program,
            // Author, Title, and Keyword is ignored when any of them is filled.
            Assert.Equal("cat art prog auth title", slots.QueryString);

            slots = new Slots { Keyword = "fallback", Artist = "art", Program = "", Title = "title" };
            // An empty string counts as unfilled, so Program drops out.
            Assert.Equal("art title", slots.QueryString);

            slots = new Slots { Keyword = "a&b", Category = "", Title = null };
            // When no field is filled, the query falls back to the cleaned Keyword, so "a&b" gives
            // "a b".
            Assert.Equal("a b", slots.QueryString);
        }

        [Fact]
        public void PlayRecordCloneIsAnEqualOtherRecord()
        {
            var record = new PlayRecord { AlbumId = "1", TrackId = "2", Position = 3.5 };
            var clone = record.Clone();

            // Clone returns a separate object that carries the same three values.
            Assert.NotSame(record, clone);
            Assert.Equal("1", clone.AlbumId);
            Assert.Equal("2", clone.TrackId);
            Assert.Equal(3.5, clone.Position);
        }
    }
}
