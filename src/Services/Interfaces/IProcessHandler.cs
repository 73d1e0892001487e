using Services.Response;

namespace Services.Interfaces
{
    /// <summary>
    /// Sees a response before its request raises the finished event; returning true keeps it.
    /// </summary>
    public interface IProcessHandler
    {
        bool ProcessRequest(IRequest request, BaseResponse response);
    }
}
