/*
 * Serializable history of played items, each holding an album id, a track id and a position.
 * Records starts as an empty list.
 */
using System;
using System.Collections.Generic;


namespace Evritra.Voice.XmlyModel
{
    [Serializable]
    public class RecentPlay
    {
        public List<PlayRecord> Records { get; set; } = new List<PlayRecord>();
    }

    [Serializable]
    public class PlayRecord
    {
        public string AlbumId { get; set; }
        public string TrackId { get; set; }
        public double Position { get; set; }

        /// <summary>
        /// Copy lists the fields by hand and Clone goes through it, so a new field must be added
        /// here to survive cloning.
        /// </summary>
        public void Copy(PlayRecord record)
        {
            AlbumId = record.AlbumId;
            TrackId = record.TrackId;
            Position = record.Position;
        }

        public PlayRecord Clone()
        {
            var res = new PlayRecord();
            res.Copy(this);
            return res;
        }
    }
}
