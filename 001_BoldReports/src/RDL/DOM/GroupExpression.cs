/*
 * Reads and writes the grouping expressions as a GroupExpressions element that holds one
 * GroupExpression element per expression, with each expression kept as plain text in Value. The
 * list reads its children in document order and writes them back in list order.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
	#region GroupExpressions

	public class GroupExpressions : List<GroupExpression>
	{
		public GroupExpressions()
		{
		}

		public GroupExpressions(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("GroupExpressions"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("GroupExpression"))
					{
						this.Add(new GroupExpression(serializer));
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("GroupExpressions");

			foreach (GroupExpression groupExpression in this)
			{
				groupExpression.WriteElement(serializer);
			}

			serializer.WriteEndElement();
		}
	}

	#endregion

	#region GroupExpression

	public class GroupExpression
	{
		public GroupExpression()
		{
		}

		/// <summary>
		/// Reads the text of the current element in a single call, with no loop, so the serializer
		/// must already be on the GroupExpression element when this runs.
		/// </summary>
		public GroupExpression(ReportSerializer serializer)
		{
			Value = serializer.ReadValueElementValue();
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("GroupExpression");

			serializer.WriteValue(Value);

			serializer.WriteEndElement();
		}

		/// <summary>
		/// XmlText makes XmlSerializer map Value to the element's text rather than to a child
		/// element or an attribute.
		/// </summary>
		[XmlText]
		public string Value
		{
			get;
			set;
		}

		/// <summary>
		/// The copy refers to the same string, and since strings are immutable, changing Value on
		/// either object leaves the other unchanged.
		/// </summary>
		public object Clone()
		{
			GroupExpression temp = new GroupExpression();
			temp.Value = this.Value;
			return temp;
		}

	}

	#endregion
}   
