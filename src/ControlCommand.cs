/*
 * Pairs a Command with an Index that stays -1 until a caller sets it.
 */
using System;

namespace Evritra.Voice.XmlyModel
{
    public class ControlCommand
    {
        public Command Command { get; set; }
        public int Index { get; set; } = -1;
    }
}
