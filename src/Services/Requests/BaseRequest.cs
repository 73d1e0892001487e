/*
 * Generic request skeleton. It holds headers and query parameters, assembles the URL from Host,
 * PathUrl and the query dictionary, runs the WWW transfer as a Unity coroutine and hands the
 * parsed response to listeners. Url includes query parameters only after SetupRequest has filled
 * the dictionaries through SetupQueryParameters and SetupHeaders. After the transfer, a process
 * handler may claim the response; otherwise OnRequestFinishedHandler receives it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Services.Interfaces;
using Services.Response;
using UnityEngine;

namespace Services.Requests
{
    public abstract class BaseRequest<TResponse> : IRequest
        where TResponse : BaseResponse
    {
        /// <summary>
        /// Separators for GetQueryString: "?" before the first pair, "&amp;" between pairs and "="
        /// inside each pair.
        /// </summary>
        public static readonly string QueryDelimiter = "?";
        public static readonly string QueryKVDelimiter = "&";
        public static readonly string KVDissotiator = "=";

        public delegate void OnRequestFinishedEvent(TResponse request);

        /// <summary>
        /// Not raised from StartRequest when a process handler reports the response as handled.
        /// </summary>
        public event OnRequestFinishedEvent OnRequestFinishedHandler;

        public abstract string RequestId { get; }
        public abstract RequestMethod RequestType { get; }
        /// <summary>
        /// Both dictionaries live as long as the request object and are only added to or
        /// overwritten, so an entry stays until the object is discarded.
        /// </summary>
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public Dictionary<string, string> Headers { get { return headers; } }

        private readonly Dictionary<string, string> queryParameters = new Dictionary<string, string>();
        public Dictionary<string, string> QueryParameters { get { return queryParameters; } }

        public abstract string Host { get; }
        public abstract string PathUrl { get; }
        public virtual string Url
        {
            get
            {
                // PathUrl is resolved against Host by standard Uri rules. A path without a leading
                // slash goes after the host, so a bare host plus "api/v2/parks/en" gives host +
                // "/api/v2/parks/en".
                var host = new Uri(Host);
                var baseUri = new Uri(host, PathUrl);
                string queryString = GetQueryString(QueryParameters);
                return baseUri.AbsoluteUri + queryString;
            }
        }

        public virtual IEnumerator StartRequest( IProcessHandler processHandler )
        {
            // The WWW is disposed once the response has been built and dispatched, so it must not
            // be kept past this block.
            using (var request = CreateWww())
            {
                yield return request;

                TResponse response = CreateResponseObject();
                response.HandleResponse(request);

                // A handler that returns true takes over completion, and listeners are not
                // notified here; false, or no handler, raises the event at once.
                if (processHandler != null)
                {
                    bool handled = processHandler.ProcessRequest(this, response);
                    if (!handled)
                    {
                        OnRequestFinished(response);
                    }
                }
                else
                {
                    OnRequestFinished(response);
                }
            }
        }

        protected abstract WWW CreateWww();

        /// <summary>
        /// The Evtelio requests override this to create their typed HydrateResponse.
        /// </summary>
        protected virtual TResponse CreateResponseObject()
        {
            return new BaseResponse(RequestId) as TResponse;
        }

        /// <summary>
        /// Parameters are set before headers. Calling this again overwrites existing keys but never
        /// removes a parameter whose property was later cleared.
        /// </summary>
        public virtual void SetupRequest()
        {
            SetupQueryParameters();
            SetupHeaders();
        }

        protected abstract void SetupQueryParameters();

        /// <summary>
        /// Unknown request types throw. The Evtelio subclasses replace this method except for GET,
        /// which still gets an override header.
        /// </summary>
        protected virtual void SetupHeaders()
        {
            switch (RequestType)
            {
                case RequestMethod.Get:
                    AddCustomHeader("X-HTTP-Method-Override", "GET");
                    break;
                case RequestMethod.Post:
                    AddCustomHeader("X-HTTP-Method-Override", "POST");
                    break;
                case RequestMethod.Put:
                    AddCustomHeader("X-HTTP-Method-Override", "PUT");
                    break;
                case RequestMethod.Delete:
                    AddCustomHeader("X-HTTP-Method-Override", "DELETE");
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The hash is the full URL, so requests with equal URLs hash alike even if their headers
        /// or bodies differ.
        /// </summary>
        public virtual string GenerateHash()
        {
            return Url;
        }

        /// <summary>
        /// Adds an additional query parameter used for this request.
        /// </summary>
        public void AddQueryParameter(string key, string value)
        {
            // A null or empty key or value throws ArgumentNullException, so optional parameters
            // must be checked before adding. A repeated key replaces the earlier value.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", "Key is not valid");
            }

            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value", "Value is not valid");
            }

            if (QueryParameters.ContainsKey(key))
            {
                QueryParameters[key] = value;
            }
            else
            {
                QueryParameters.Add(key, value);
            }
        }

        /// <summary>
        /// Adds an additional header used for this request.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="data">Value</param>
        public void AddCustomHeader(string key, string data)
        {
            // Same rules as AddQueryParameter: empty input throws, and a repeated header name
            // replaces the previous value.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key", "Key is not valid");
            }

            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentNullException("data", "Data is not valid");
            }

            if (Headers.ContainsKey(key))
            {
                Headers[key] = data;
            }
            else
            {
                Headers.Add(key, data);
            }
        }

        protected static string GetQueryString(Dictionary<string, string> queryStringParameters)
        {
            // An empty dictionary yields an empty string, so Url then has no "?" at all.
            if (queryStringParameters.Count == 0)
            {
                return string.Empty;
            }

            bool afterFirstPair = false;

            string queryString = QueryDelimiter;

            // Example: {apikey: t, id: 7} builds "?apikey=t&id=7". Keys and values are
            // concatenated as stored, in the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> pair in queryStringParameters)
            {
                if (afterFirstPair)
                {
                    queryString += QueryKVDelimiter;
                }
                queryString = queryString + pair.Key + KVDissotiator;
                queryString += pair.Value;
                afterFirstPair = true;
            }

            return queryString;
        }

        /// <summary>
        /// Public way to raise the finished event with a given response from outside the class
        /// hierarchy.
        /// </summary>
        public void FinishRequest(TResponse response)
        {
            OnRequestFinished(response);
        }
            
        protected virtual void OnRequestFinished(TResponse response)
        {
            // The call is skipped when no listener is subscribed.
            if (OnRequestFinishedHandler != null)
            {
                OnRequestFinishedHandler(response);
            }
        }

        /// <summary>
        /// Immutable description of a mockup file; how Path and Filename combine depends on Origin
        /// and is decided in BaseEvtelioRequest.StartRequest.
        /// </summary>
        protected class MockupDataDescription
        {
            public enum DataOrigin
            {
                ResourcesPath,
                AbsolutePath,
                PersistentDataPath,
            }


            public MockupDataDescription( string path, string filename, DataOrigin fileOrigin )
            {
                Path = path;
                Filename = filename;
                Origin = fileOrigin;
            }

            public string Path { get; private set; }

            public string Filename { get; private set; }

            public DataOrigin Origin { get; private set; }
        }
    }
}
