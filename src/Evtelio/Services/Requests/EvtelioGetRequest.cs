/*
 * Base for GET calls that send only the URL, so every input must be a query parameter added in
 * SetupQueryParameters.
 */
using Services.Models;
using Services.Requests;
using Services.Response;
using UnityEngine;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioGetRequest<TResponse,TModel> : BaseEvtelioRequest<TResponse,TModel> 
        where TResponse : HydrateResponse<TModel> 
        where TModel : HydrateModel, new()
    {
        protected EvtelioGetRequest()
        {

        }

        public override RequestMethod RequestType
        {
            get
            {
                return RequestMethod.Get;
            }

        }

        /// <summary>
        /// Only the URL is handed to WWW, with no headers and no body.
        /// </summary>
        protected override WWW CreateWww()
        {
            return new WWW(Url);
        }
    }
}
