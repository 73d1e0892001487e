using System.Collections;

namespace Services.Interfaces
{
    /// <summary>
    /// A backend request as ApiClient runs it.
    /// </summary>
    public interface IRequest
    {
        string RequestId { get; }
        string Url { get; }

        void SetupRequest();

        IEnumerator StartRequest(IProcessHandler processHandler);
    }
}
