using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services.Response
{
    /// <summary>
    /// The outcome of one request: HTTP status, body text and the error that stopped it, if any.
    /// </summary>
    public class BaseResponse
    {
        public BaseResponse(string requestId)
        {
            RequestId = requestId;
            ErrorType = ServiceError.ErrorNone;
            InternalErrorMessage = string.Empty;
            Text = string.Empty;
        }

        public string RequestId { get; private set; }
        public ServiceError ErrorType { get; protected set; }
        public long ResponseStatus { get; protected set; }
        public string InternalErrorMessage { get; protected set; }
        public string Text { get; protected set; }

        /// <summary>
        /// Reads the status line ("HTTP/1.1 200 OK") and body of a finished WWW. A status of 400 or
        /// more, or a failed connection, sets the error.
        /// </summary>
        public virtual void HandleResponse(WWW www)
        {
            Text = www.text ?? string.Empty;
            string status;
            if (www.responseHeaders != null && www.responseHeaders.TryGetValue("STATUS", out status))
            {
                var parts = status.Split(' ');
                long code;
                if (parts.Length > 1 && long.TryParse(parts[1], out code))
                {
                    ResponseStatus = code;
                }
            }

            if (ResponseStatus == 0)
            {
                Fail(ServiceError.ErrorNetwork, www.error);
            }
            else if (ResponseStatus >= 400)
            {
                Fail(ServiceError.ErrorStatusCode, www.error + " " + Text);
            }
        }

        public void ValidationFailed()
        {
            Fail(ServiceError.ErrorValidation, "Request validation failed for " + RequestId);
        }

        protected void Fail(ServiceError error, string message)
        {
            ErrorType = error;
            InternalErrorMessage = message ?? string.Empty;
        }
    }
}
