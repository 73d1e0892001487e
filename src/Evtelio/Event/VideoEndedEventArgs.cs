using System;

namespace Evtelio.Event
{
    public class VideoEndedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets if the user stopped the video before its end.
        /// </summary>
        public bool CancelledByUser { get; set; }

        /// <summary>
        /// Gets the played part of the video, from 0 to 1.
        /// </summary>
        public float PlayedDuration { get; set; }
    }
}
