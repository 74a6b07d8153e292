/*
 * Stores one custom property as a name and value pair of strings. Clone gives a new pair.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class CustomPropertyExpVal
    {
        #region Properties
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Value { get; set; }
        #endregion

        #region public method
        /// <summary>
        /// Both members are strings, so assigning them gives the copy the same text.
        /// </summary>
        public object Clone()
        {
            CustomPropertyExpVal customPropertyExpVal = new CustomPropertyExpVal();
            customPropertyExpVal.Name = this.Name;
            customPropertyExpVal.Value = this.Value;
            return customPropertyExpVal;
        }
        #endregion

    }
}
