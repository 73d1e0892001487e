/*
 * Shared base for the Evtelio request types. It builds the host and the relative path from the
 * target environment, API version and current language, and adds the API token as a query
 * parameter. At start time it decides whether a request is answered from bundled mockup JSON or
 * sent over the network. StartRequest calls Validate first, and a failed check yields a
 * validation-failed response with no I/O. Subclasses supply RequestId, AllowMockup, MockupData and
 * CreateResponseObject, and set Environment in their constructors.
 */
using System;
using System.Collections;

using Evtelio;

using Evtelio.Utils;

using Services.Interfaces;
using Services.Models;
using Services.Requests;
using Services.Response;

using Services.Utils.JWT;
using UnityEngine;

namespace Evtelio.Services.Requests
{
    public abstract class BaseEvtelioRequest<TResponse, TModel> : BaseRequest<TResponse> 
        where TResponse : HydrateResponse<TModel> 
        where TModel : HydrateModel, new()
    {
        /// <summary>
        /// A new provider is created for each request instance. Its Token is read only when
        /// SetupQueryParameters runs, and AddQueryParameter throws if that token is null or empty.
        /// </summary>
        protected readonly JsonTokenProvider TokenProvider = new JsonTokenProvider ();

        private TargetEnvironment env;

        /// <summary>
        /// Selects the host; the setter is protected, so only subclasses pick the environment.
        /// </summary>
        public TargetEnvironment Environment
        {
            get { return env; }
            protected set { env = value; }
        }

        /// <summary>
        /// Whether mockup data may be used instead of a real request.
        /// </summary>
        protected abstract bool AllowMockup { get; }

        /// <summary>
        /// Describes where the mockup data for this request is located.
        /// </summary>
        protected abstract MockupDataDescription MockupData { get; }

        /// <summary>
        /// API version.
        /// </summary>
        /// <value>The version as string</value>
        public virtual string Version
        {
            get { return "v2"; }
        }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <value>The language.</value>
        public virtual string Language
        {
            get
            {
                // Maps the UI language to the API language code, e.g. German gives "de" and Korean
                // gives "kr"; any language not listed falls back to "en".
                switch (LocalizationSupport.CurrentLanguage)
                {
                    case SystemLanguage.German:
                        return "de";
                    case SystemLanguage.Korean:
                        return "kr";
                    case SystemLanguage.French:
                        return "fr";
                    case SystemLanguage.English:
                        return "en";
                    default:
                        return "en";
                }
            }
        }


        /// <summary>
        /// The host.
        /// </summary>
        /// <value>Host address.</value>
        public override string Host
        {
            get
            {
                // EVTELIO_BACKEND_URL, when set, points every environment at that backend instead.
                var backendUrl = System.Environment.GetEnvironmentVariable("EVTELIO_BACKEND_URL");
                if (!string.IsNullOrEmpty(backendUrl)) return backendUrl;

                // Only Production gets its own host; Staged and every other value, including
                // Mockup, use the staging host.
                switch (Environment)
                {
                    case TargetEnvironment.Production:
                        return "https://backend.example";

                    case TargetEnvironment.Staged:
                        return "http://stage.backend.example";
                    default:
                        return "http://stage.backend.example";
                }
            }
        }

        /// <summary>
        /// The relative path of the service url.
        /// </summary>
        /// <value>The url.</value>
        public override string PathUrl
        {
            get
            {
                // Example: Version "v2", RequestId "category" and Language "de" give
                // "api/v2/category/de". An empty Language drops the last segment, giving
                // "api/v2/claim_coupon". There is no leading slash, so BaseRequest.Url resolves
                // the path relative to Host.
                return "api/" + Version + "/" + RequestId + (string.IsNullOrEmpty(Language) ? string.Empty : "/" + Language);
            }
        }

        public override IEnumerator StartRequest( IProcessHandler processHandler )
        {
            // Validation runs before both the mockup and the network branch, so an invalid request
            // never waits, reads files or sends anything, yet listeners still get a finished
            // callback.
            if (!Validate())
            {
                var response = CreateResponseObject();
                response.ValidationFailed();
                OnRequestFinished(response);
                yield break;
            }

            // Mockup responses skip the process handler and go straight to OnRequestFinished.
            if (AllowMockup && MockupData != null)
            {
                string fileContent = null;
                string error = null;
                // A random delay between the two configured bounds imitates network latency before
                // the file is read.
                float secToWait = UnityEngine.Random.Range(Const.Mockup.MockupDelayFrom, Const.Mockup.MockupDelayTo);

                yield return new WaitForSeconds(secToWait);

                try
                {
                    // Path and Filename are read per origin. The first two origins join them into
                    // one path, while PersistentDataPath prefixes Path with the persistent data
                    // directory and passes Filename separately.
                    switch (MockupData.Origin)
                    {
                        case MockupDataDescription.DataOrigin.ResourcesPath:
                            string resourcePath = Filesystem.Combine(MockupData.Path, MockupData.Filename);
                            fileContent = Filesystem.LoadTextFromResourcePath(resourcePath );
                            break;

                        case MockupDataDescription.DataOrigin.AbsolutePath:
                            string absolutePath = Filesystem.Combine(MockupData.Path, MockupData.Filename);
                            fileContent = Filesystem.LoadText(absolutePath);
                            break;

                        case MockupDataDescription.DataOrigin.PersistentDataPath:
                            string persistentPath = Filesystem.Combine(Filesystem.PersistentPath, MockupData.Path);
                            fileContent = Filesystem.LoadText(persistentPath ,MockupData.Filename);
                            break;

                        default:
                            throw new NotImplementedException("Unknown MockupData.Origin " + MockupData.Origin );
                    }

                }
                catch (Exception e)
                {
                    // Any load failure, including an unknown origin, becomes an error message
                    // passed to HandleMockup with null content instead of escaping the coroutine.
                    fileContent = null;
                    error = e.Message;
                }


                var response = CreateResponseObject();
                response.HandleMockup(fileContent, error);
                OnRequestFinished(response);
            }
            else
            {
                // Yielding the base enumerator runs it as a nested Unity coroutine; this one
                // resumes only after the network request and its callbacks finish.
                yield return base.StartRequest(processHandler);
            }
            yield break;
        }

        /// <summary>
        /// Override to run validations before starting the request. Any further changes will be reflected by the generated request url.
        /// </summary>
        /// <returns><c>true</c>As long as the result is true, the request will be called.</returns>
        protected virtual bool Validate()
        {
            return true;
        }

        protected override void SetupQueryParameters()
        {
            // Subclasses call this first and then add their own parameters.
            AddQueryParameter( "apikey", TokenProvider.Token );
        }
    }
}
