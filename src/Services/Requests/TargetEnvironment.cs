namespace Services.Requests
{
    /// <summary>
    /// Which backend a request talks to; Mockup reads the files under Resources/MockupData.
    /// </summary>
    public enum TargetEnvironment
    {
        Production,
        Staged,
        Mockup
    }
}
