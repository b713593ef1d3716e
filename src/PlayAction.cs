/*
 * Playback states with fixed numeric values; Unknown is 0, the default.
 */
namespace Evritra.Voice.XmlyModel
{
    public enum PlayAction
    {
        Unknown = 0,
        Close = 1,
        Play = 2,
        Stop = 3,
        Pause = 4,
        Buffer = 5
    }
}
