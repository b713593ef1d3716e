/*
 * Snapshot of the current playback: title, state, duration and position.
 */
namespace Evritra.Voice.XmlyModel
{
    public class MediaPlayInfo
    {
        public string Title
        {
            get;
            set;
        }

        public PlayAction Status
        {
            get;
            set;
        }

        /// <summary>
        /// 单位毫秒，-1表示未知
        /// </summary>
        public double Duration
        {
            get; set;
        }

        /// <summary>
        /// 单位毫秒，-1表示未知
        /// </summary>
        public double Position
        {
            get; set;
        }

        /// <summary>
        /// Starts both times at -1 so an unset value reads as unknown. Status starts at
        /// PlayAction.Unknown, the enum's zero value.
        /// </summary>
        public MediaPlayInfo()
        {
            Duration = -1;
            Position = -1;
        }
    }
}
