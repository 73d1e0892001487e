/*
 * Base for POST calls whose body is the form each subclass builds in CreateForm, sent with a
 * form-urlencoded content type.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using UnityEngine;

namespace Evtelio.Services.Requests
{
    public abstract class EvtelioPostRequest<TResponse, TModel> : BaseEvtelioRequest<TResponse,TModel> 
        where TResponse : HydrateResponse<TModel> 
        where TModel : HydrateModel, new()
    {
        protected EvtelioPostRequest()
        {

        }

        public override RequestMethod RequestType
        {
            get
            {
                return RequestMethod.Post;
            }
        }

        /// <summary>
        /// Replaces the base header setup, so only Content-Type is added and no method override.
        /// </summary>
        protected override void SetupHeaders()
        {
            AddCustomHeader("Content-Type", "application/x-www-form-urlencoded");
        }

        protected override WWW CreateWww()
        {
            // CreateForm runs each time a WWW is created, so the body reflects the current
            // property values.
            return new WWW(Url, CreateForm().data, Headers );
        }


        protected abstract WWWForm CreateForm();
    }
}
