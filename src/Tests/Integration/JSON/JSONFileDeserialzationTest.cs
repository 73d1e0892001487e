/*
 * Runs the base JSON deserialization test on the text of a TextAsset set in the editor. Prepare
 * copies the asset's text into fileContent once, and GetContent and IsContentEmpty both answer
 * from that copy, so they rely on Prepare having run first.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Tests.Integration.JSON
{
    public class JSONFileDeserialzationTest : BaseJSONDeserializationTest
    {
        #region Editor members
        [SerializeField] 
        public TextAsset TextFile;
        #endregion Editor members

        #region members
        private string fileContent = string.Empty;
        #endregion members

        #region constructor
        public JSONFileDeserialzationTest()
        {
        }
        #endregion constructor

        #region life cycle
        protected override void Prepare ()
        {
            // This branch is entered only when TextFile is null, so the assertion always fails and
            // fileContent keeps its empty start value.
            if (TextFile == null)
            {
                IntegrationTest.Assert(TextFile != null, "TextAsset file not configured");
            }
            else 
            {
                fileContent = TextFile.text;
            }
        }
        #endregion life cycle

        #region BaseJSONDeserializationTest implementation
        protected override string GetContent ()
        {
            return fileContent;
        }
        protected override bool IsContentEmpty ()
        {
            return String.IsNullOrEmpty(fileContent);
        }
        #endregion BaseJSONDeserializationTest implementation
    }
}
