/*
 * Integration test that deserializes text from GetContent into a BaseVO subclass chosen by
 * namespace and type name, then checks that the result is present. Preparation is a no-op that
 * finishes at once, so StartTest runs on the first Update and FinishTest on the following frame.
 * Failures found while starting are reported directly through IntegrationTest.Fail. The state
 * machine still goes on to call FinishTest afterwards.
 */
using Evtelio.Utils;
using Newtonsoft.Json;
using Services.VO;
using System;
using UnityEngine;

namespace Tests.Integration.JSON
{
    public abstract class BaseJSONDeserializationTest : BaseIntegrationTest
    {
        [SerializeField]
        public string DeserialzationTargetTypeNamespacePrefix = "Services.VO";

        [SerializeField]
        public string DeserialzationTargetTypeName = string.Empty;

        public BaseVO DeserializedObject { get; protected set; }
        /// <summary>
        /// Defaults to true, so empty content is still passed to the deserializer; override it to
        /// return false to fail at once on empty content.
        /// </summary>
        public virtual bool AllowEmptyContent { get { return true; } }

        protected override void Prepare()
        {
        }

        protected override bool IsPreparationFinished()
        {
            return true;
        }

        protected override void StartTest()
        {
            // The test proceeds when content is non-empty or empty content is allowed; otherwise
            // it fails with "No content found".
            if (this.IsContentEmpty() == false || AllowEmptyContent)
            {
                try
                {
                    // Load content
                    var content = GetContent();
                    // Get deserialize type
                    Type deserializeType = this.GetDeserializeObjectType();
                    // Perform deserialization
                    if (deserializeType.InheritsFrom(typeof(BaseVO)))
                    {
                        // The type is resolved at runtime from the serialized fields; for example,
                        // prefix "Services.VO" and name "TicketsVO" give "Services.VO.TicketsVO".
                        this.DeserializedObject = JsonConvert.DeserializeObject(content, deserializeType) as BaseVO;
                    }
                    else
                    {
                        IntegrationTest.Fail("The class does not derive from BaseVO.");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception here is reported with the target type name and the exception
                    // message. This includes Json.NET's errors for missing or null required
                    // members.
                    IntegrationTest.Fail("Deserialization for object of type \"" + this.DeserialzationTargetTypeName + "\" failed: " + ex.Message);
                }
            }
            else
            {
                IntegrationTest.Fail("No content found to deserialize.");
            }
        }

        protected override bool IsTestFinished()
        {
            return true;
        }
        protected override bool HasTestSucceeded(out string reason)
        {
            // A null object covers both a failed start and a deserializer that returned nothing.
            // The ?. keeps the message buildable when the type name does not resolve.
            if(this.DeserializedObject == null)
            {
                reason = "Deserialized object is invalid or incorrect deserialized " + this.GetDeserializeObjectType()?.Name;
                return false;
            }

            // NOTE: Value is null if conversion failed
            Type targetType = this.GetDeserializeObjectType();
            var result = Convert.ChangeType(this.DeserializedObject, targetType);
            if (result == null)
            {
                reason = "Deserialized object is not of expected type " + targetType.Name;
                return false;
            }
            else
            {
                reason = String.Empty;
                return true;
            }
        }

        protected abstract string GetContent();
        protected abstract bool IsContentEmpty();

        protected virtual Type GetDeserializeObjectType()
        {
            // Type.GetType with a name that is not assembly-qualified returns null when no
            // matching type is found.
            return Type.GetType(this.DeserialzationTargetTypeNamespacePrefix + "." + this.DeserialzationTargetTypeName);
        }
    }
}
