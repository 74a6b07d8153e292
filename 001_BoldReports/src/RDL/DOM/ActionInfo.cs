/*
 * Reads and writes an item's actions. ActionInfo wraps an Actions collection, which holds Action
 * entries that each carry a hyperlink, a bookmark link or a drillthrough. Each reading constructor
 * starts on its element's start tag and calls Read in a loop until the matching closing tag. It
 * skips whitespace and closing tags and ignores unknown children. Writing mirrors the same nesting
 * from ActionInfo down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines the actions of an item in a report.
    /// </summary>
    public class ActionInfo
    {
        #region Public Properties

        /// <summary>
        /// Get or set the Actions.
        /// </summary>
        public Actions Actions { get; set; }
       
        /// <summary>
        /// Returns false for both a null and an empty list, the same test WriteElement uses.
        /// </summary>
        public bool ShouldSerializeActions()
        {
            return Actions != null && Actions.Count > 0;
        }
        #endregion

        #region Constructors
        public ActionInfo()
        {
        }


        /// <summary>
        /// Read ActionInfo element from serializer.
        /// </summary>
        public ActionInfo(ReportSerializer serializer)
        {
            // Starts with an empty list, so Actions is never null after reading even when no
            // Actions child appears. Each later Actions child replaces the list.
            this.Actions = new Actions();
            while (!serializer.IsEndElement("ActionInfo"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }
                if (serializer.IsElement("Actions"))
                    this.Actions = new Actions(serializer);

            }

        }
        #endregion
        
        /// <summary>
        /// Write ActionInfo element to serializer.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ActionInfo");
            // An ActionInfo with no actions is still written, as an empty element.
            if (Actions != null && Actions.Count > 0)
                Actions.WriteElement(serializer);

            serializer.WriteEndElement();
        }

        internal object Clone()
        {
            ActionInfo actionInfo = new ActionInfo();
            // The clone gets its own copy of this Actions list, so an action added through one
            // object does not show in the other.
            if (this.Actions != null)
            {
                actionInfo.Actions = new Actions();
                actionInfo.Actions.AddRange(this.Actions);
            }
            return actionInfo;
        }
       
    }

    public class Actions : List<Action>
    {
        #region Constructors

        public Actions()
        {
        }
        /// <summary>
        /// Read Actions element from serializer.
        /// </summary>
        public Actions(ReportSerializer serializer)
        {           
            // A self-closing <Actions/> ends the loop at once and leaves the list empty.
            while (!serializer.IsEndElement("Actions"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }

                // Action children are appended in document order, and WriteElement keeps that
                // order.
                if (serializer.IsElement("Action"))
                    this.Add(new Action(serializer));
            }
        }

        #endregion

        /// <summary>
        /// Write actions element to serializer.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Actions");
            foreach (Action action in this)
            {
                action.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }

    public class Action
    {
        #region Public Properties

        public string Hyperlink { get; set; }
        public Drillthrough Drillthrough { get; set; }
        public string BookmarkLink { get; set; }

        #endregion

        #region Constructors

        public Action()
        {
        }

        /// <summary>
        /// Read Action element from serializer.
        /// </summary>
        public Action(ReportSerializer serializer)
        {
            // Hyperlink and BookmarkLink are read as text, so a repeated child overwrites the
            // earlier value. Drillthrough builds its own object from the reader.
            while (!serializer.IsEndElement("Action"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }
                if (serializer.IsValueElement("Hyperlink"))
                {
                    Hyperlink = serializer.ReadValueElementValue();
                    continue;
                }
                if (serializer.IsValueElement("BookmarkLink"))
                {
                    BookmarkLink = serializer.ReadValueElementValue();
                    continue;
                }
                if (serializer.IsElement("Drillthrough"))
                {
                    this.Drillthrough = new Drillthrough(serializer);
                    continue;
                }
            }
        }

        #endregion

        /// <summary>
        /// Write action element to serializer.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Action");
            // Null or empty links are left out, so a Hyperlink that was read as an empty string is
            // not written back.
            if (!string.IsNullOrEmpty(Hyperlink))
            {
                serializer.WriteElementString("Hyperlink", Hyperlink);
            }
            if (!string.IsNullOrEmpty(BookmarkLink))
            {
                serializer.WriteElementString("BookmarkLink", BookmarkLink);
            }
            if (Drillthrough != null)
            {
                Drillthrough.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }
}
