/*
 * Generic base for integration tests that send one service request and judge its response. Start
 * clears the request state and looks up the scene's ServiceProxy. StartTest builds the request
 * through the subclass's CreateRequest, lets SetupRequest adjust it, hooks the finish handler and
 * hands the request to the proxy's client. The handler stores the response and raises
 * IsRequestCompleted, which IsTestFinished reports. HasTestSucceeded then checks the request, the
 * response's error and status, and the model's own IsValid.
 */
using System;
using UnityEngine;
using Services;
using Services.Requests;
using Services.Response;
using Services.Models;
using Evtelio.Services;

namespace Tests.Integration.Services
{
    abstract public class BaseServiceTest<TRequest, TResponse, TModel> : BaseIntegrationTest 
		where TRequest : BaseRequest<TResponse>
		where TResponse : HydrateResponse<TModel>
		where TModel : HydrateModel, new()
    {
        #region properties
        public ServiceProxy ServiceProxy { get; private set; }
        public TRequest Request { get; protected set; }
        public HydrateResponse<TModel> Response { get; protected set; }
        public bool IsRequestCompleted { get; protected set; }
		#endregion properties

        #region life cycle
        protected override void Start ()
		{
			this.Request = null;
			this.IsRequestCompleted = false;
			// Finds a ServiceProxy anywhere in the loaded scene; if none exists this stays null
			// and StartTest fails the test.
			this.ServiceProxy = GameObject.FindObjectOfType<ServiceProxy>();
			base.Start();
		}
        #endregion life cycle

		#region BaseTest implementation


		#region functions
		protected virtual ApiClient Client { get { return ServiceProxy.Client; } }

		protected abstract TRequest CreateRequest();
        #endregion

        #region life cycle implementation
        protected override void StartTest ()
		{
			if (this.ServiceProxy != null)
			{
                try
                {
                    this.Request = CreateRequest();
				    SetupRequest();
                    // The handler is attached before StartRequest, so the response is still caught
                    // if the client finishes the request during that call.
                    this.Request.OnRequestFinishedHandler += (TResponse response) => 
				    {
					    this.Response = response;
					    this.IsRequestCompleted = true;
				    };
				    this.Client.StartRequest(this.Request);
                }
                catch (Exception ex)
	            {
                    // Any exception from CreateRequest, SetupRequest or StartRequest ends the test
                    // here, and only the exception message goes into the reason.
                    IntegrationTest.Fail("Service request could not been created or started properly: " + ex.Message);
	            }
			}
			else
			{
				IntegrationTest.Fail("service proxy not existing");
			}
		}
		virtual protected void SetupRequest() 
		{
			
		}
		protected override bool IsTestFinished ()
		{
			return this.IsRequestCompleted;
		}
		#endregion life cycle implementation

		protected override bool HasTestSucceeded (out string reason)
		{
			if (this.Request == null)
			{
				reason = "Request is invalid";
				return false;
			}
			if (this.Response == null)
			{
				reason = "Response is invalid";
				return false;
			}
			// The checks run in order and the first one that fails sets the reason; a service
			// error is reported as the enum member's name followed by the internal error message.
			if (this.Response.ErrorType != ServiceError.ErrorNone) 
			{
				reason = Enum.GetName (typeof(ServiceError), this.Response.ErrorType) + " - " + this.Response.InternalErrorMessage;
				return false;
			}
			else if (this.Response.ResponseStatus != (long) System.Net.HttpStatusCode.OK &&
			         this.Response.ResponseStatus != (long) System.Net.HttpStatusCode.Created && 
			         this.Response.ResponseStatus != (long) System.Net.HttpStatusCode.Accepted && 
			         this.Response.ResponseStatus != (long) System.Net.HttpStatusCode.NoContent)
			{
				// Any status other than 200, 201, 202 or 204 fails, e.g. a 404 gives "Response
				// STATUSCODE=404 - " followed by the internal message.
				reason = "Response STATUSCODE=" + this.Response.ResponseStatus + " - " + this.Response.InternalErrorMessage;
				return false;
			}

			TModel model = this.Response.Model;
			if (model == null)
			{
				reason = "Request response is null or not a model of type " + typeof(TModel).FullName;
				return false;
			}

			if (!model.IsValid()) 
			{
				reason = "Request response is marked as invalid: " + typeof(TModel).Name + ".IsValid() == false";
				return false;
			}

			reason = string.Empty; // test success

			// only visual debug
			int maxCharCount = 300;
			string text = this.Response.Text;
			// Only the logged text is shortened: a 1000-character body logs its first 300
			// characters plus "...".
			if (text.Length > maxCharCount) {
				text = this.Response.Text.Substring (0, maxCharCount) + "...";
			}
			string msg = string.Format ("Successfully created a model {0} from {1}.", typeof(TModel).FullName, text);
			Debug.Log (msg);
			return true;
		}
        #endregion BaseTest implementation
    }
}
