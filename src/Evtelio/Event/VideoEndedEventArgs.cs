using System;

namespace Evtelio.Event
{
    public class VideoEndedEventArgs : EventArgs
    {
    }
}
