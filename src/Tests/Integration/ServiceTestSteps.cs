namespace Tests.Integration
{
    /// <summary>
    /// The phases BaseIntegrationTest runs through, one after the other.
    /// </summary>
    public enum ServiceTestSteps
    {
        Prepare,
        Process,
        Done
    }
}
