namespace Evtelio.Utils
{
    public static class Const
    {
        public static class Mockup
        {
            /// <summary>
            /// Bounds in seconds of the random delay a mockup request waits before answering.
            /// </summary>
            public const float MockupDelayFrom = 0.1f;
            public const float MockupDelayTo = 0.5f;
        }
    }
}
