/*
 * Base for DELETE calls. The request goes out through WWW with a form body and the collected
 * headers, and the X-HTTP-Method-Override header tells the server the intended method is DELETE.
 */
using Services.Models;
using Services.Requests;
using Services.Response;
using UnityEngine;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioDeleteRequest<TResponse, TModel> : BaseEvtelioRequest<TResponse,TModel> 
        where TResponse : HydrateResponse<TModel> 
        where TModel : HydrateModel, new()
    {
        protected EvtelioDeleteRequest()
        {

        }

        public override RequestMethod RequestType
        {
            get
            {
                return RequestMethod.Delete;
            }
        }

        protected override void SetupHeaders()
        {
            AddCustomHeader("X-HTTP-Method-Override", "DELETE");
        }

        /// <summary>
        /// Unity's WWW sends a POST whenever body data is given, which is why the override header
        /// is needed.
        /// </summary>
        protected override WWW CreateWww()
        {
            return new WWW(Url, CreateForm().data, Headers);
        }

        protected abstract WWWForm CreateForm();
    }
}
