using System;
using Services.Models;
using UnityEngine;

namespace Services.Response
{
    /// <summary>
    /// A response whose body is hydrated into a model of type T, from the network or a mockup file.
    /// </summary>
    public class HydrateResponse<T> : BaseResponse where T : HydrateModel, new()
    {
        public HydrateResponse(string requestId) : base(requestId)
        {
        }

        public T Model { get; private set; }

        public override void HandleResponse(WWW www)
        {
            base.HandleResponse(www);
            if (ErrorType == ServiceError.ErrorNone)
            {
                Hydrate();
            }
        }

        /// <summary>
        /// A mockup answers 200 with the file's content, or fails with the loader's error.
        /// </summary>
        public void HandleMockup(string content, string error)
        {
            Text = content ?? string.Empty;
            if (content == null)
            {
                Fail(ServiceError.ErrorMockup, error);
                return;
            }
            ResponseStatus = (long)System.Net.HttpStatusCode.OK;
            Hydrate();
        }

        private void Hydrate()
        {
            try
            {
                var model = new T();
                model.Hydrate(Text);
                Model = model;
            }
            catch (Exception e)
            {
                Fail(ServiceError.ErrorParsing, e.Message);
            }
        }
    }
}
