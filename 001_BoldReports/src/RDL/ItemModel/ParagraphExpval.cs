/*
 * Holds one evaluated paragraph for serialization with Newtonsoft.Json: its runs as a list,
 * alignment as a string, indents and spacing as doubles, and its list style and level.
 */
using System.Collections.Generic;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds an evaluated paragraph of a text box: its text runs, alignment, indents and list settings, in pixels.
    /// </summary>
    [JsonObject]
    internal class ParagraphExpval
    {
        public ParagraphExpval()
        {
            // Runs starts as an empty list, so code that adds runs to a new paragraph needs no
            // null check unless the setter replaces the list.
            this.Runs = new List<TextRunExpval>();
        }

        [JsonProperty]
        public List<TextRunExpval> Runs { get; set; }

        [JsonProperty]
        public string TextAlignment { get; set; }

        [JsonProperty]
        public double LeftIndent { get; set; }

        [JsonProperty]
        public double RightIndent { get; set; }

        [JsonProperty]
        public double HangingIndent { get; set; }

        [JsonProperty]
        public double SpaceBefore { get; set; }

        [JsonProperty]
        public double SpaceAfter { get; set; }

        [JsonProperty]
        public double LineHeight { get; set; }

        [JsonProperty]
        public ListStyle ListStyle { get; set; }

        [JsonProperty]
        public int ListLevel { get; set; }
    }
}
