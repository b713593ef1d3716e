/*
 * Lists the control actions a command can carry, each with a fixed numeric value.
 */
namespace Evritra.Voice.XmlyModel
{
    public enum Command
    {
        Play = 0,
        Pause = 1,
        Stop = 2,
        Prev = 3,
        Next = 4,
        PageDown = 5,
        PageUp = 6,
        Back = 7,
        Close = 8,
        GetPlayInfo = 9,
        Unknown = 10
    }
}
