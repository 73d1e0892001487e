namespace Evtelio.Services.GoogleAnalytics
{
    public static class Event
    {
    }
}
