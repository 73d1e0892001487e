using Services.Interfaces;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Runs requests as coroutines on its GameObject, with an optional process handler that sees
    /// every response first.
    /// </summary>
    public class ApiClient : MonoBehaviour
    {
        private IProcessHandler processHandler;

        public void Inject(IProcessHandler handler)
        {
            processHandler = handler;
        }

        public Coroutine StartRequest(IRequest request)
        {
            request.SetupRequest();
            return StartCoroutine(request.StartRequest(processHandler));
        }
    }
}
