/*
 * Base for PUT calls: subclasses supply raw bytes in CreateBinaryData, which are sent through WWW
 * with the collected headers.
 */
using Services.Models;
using Services.Requests;
using Services.Response;
using UnityEngine;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioPutRequest<TResponse, TModel> : BaseEvtelioRequest<TResponse,TModel> 
        where TResponse : HydrateResponse<TModel> 
        where TModel : HydrateModel, new()
    {
        protected EvtelioPutRequest()
        {

        }

        public override RequestMethod RequestType
        {
            get
            {
                return RequestMethod.Put;
            }
        }

        protected override void SetupHeaders()
        {
            // WWW with a body sends a POST, so this header is what conveys PUT to the server.
            AddCustomHeader("X-HTTP-Method-Override", "PUT");
        }

        protected override WWW CreateWww()
        {
            return new WWW(Url, CreateBinaryData(), Headers );
        }


        protected abstract byte[] CreateBinaryData();
    }
}
