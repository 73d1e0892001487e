/*
 * Event data for a video playback error; it adds no members to EventArgs.
 */
using System;

namespace Evtelio.Event
{
    public class VideoErrorEventArgs : EventArgs
    {
    }
}
