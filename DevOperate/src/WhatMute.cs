/*
 * Turns a mute flag into the one byte a channel mute command carries.
 */
namespace DevOperate
{
    /// <summary>A mute (CmdChannelMute): 1 muted, 0 not.</summary>
    public class WhatMute : CmdPart
    {
        public bool Mute;

        public override byte[] GetBytes()
        {
            return new byte[] { (byte)(Mute ? 1 : 0) };
        }
    }
}
