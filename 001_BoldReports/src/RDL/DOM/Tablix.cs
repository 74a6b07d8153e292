/*
 * Maps the table parts of a report definition between XML and objects. Each reading constructor
 * moves the serializer forward one node at a time until the end tag of its own element, hands each
 * recognised child element to that child's reading constructor, and reads past anything else. Each
 * WriteElement does the reverse: it opens its element, writes the values that are set and the
 * child lists that are not empty, then closes the element. The body holds columns and rows, the
 * corner holds corner rows, and the row and column hierarchies share a base class that holds the
 * member list. Clone builds a new object and fills it with copies of the parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BoldReports.Base.Utils;
using System.ComponentModel;

namespace BoldReports.RDL.DOM
{
	#region TablixBody

	public class TablixBody
	{
		public TablixBody()
		{
		}

		/// <summary>
		/// Both lists are set to empty before reading, so neither is null when the XML has no
		/// TablixColumns or TablixRows; a child element found later replaces the empty list.
		/// </summary>
		public TablixBody(ReportSerializer serializer)
		{
			TablixColumns = new TablixColumns();
			TablixRows = new TablixRows();

			// The serializer must already be on the TablixBody start tag. Each child constructor
			// reads through its own end tag, so the only end tag this loop can stop on is the
			// body's own.
			while (!serializer.IsEndElement("TablixBody"))
			{
				serializer.Read();
				// Nodes that CanIgnore accepts, and child elements with any other name, are read
				// past and not stored.
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("TablixColumns"))
					{
						TablixColumns = new TablixColumns(serializer);
					}
					else if (serializer.IsElement("TablixRows"))
					{
						TablixRows = new TablixRows(serializer);
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixBody");

			// An empty or null list writes nothing, so a body with no columns or rows is written
			// as a bare TablixBody element. Reading that back still gives two empty lists, because
			// the reading constructor creates them first.
			if (TablixColumns != null && TablixColumns.Count() > 0)
				TablixColumns.WriteElement(serializer);

			if (TablixRows != null && TablixRows.Count() > 0)
				TablixRows.WriteElement(serializer);

			serializer.WriteEndElement();
		}

		public TablixColumns TablixColumns
		{
			get;
			set;
		}

		public TablixRows TablixRows
		{
			get;
			set;
		}

		/// <summary>
		/// Builds new lists and fills them with the items returned by Clone on the source lists.
		/// Adding or removing columns or rows on the copy therefore leaves the source lists
		/// unchanged.
		/// </summary>
		public object Clone()
		{
			TablixBody temp = new TablixBody();

			temp.TablixColumns = new TablixColumns();
			temp.TablixColumns.AddRange((IEnumerable<TablixColumn>)TablixColumns.Clone());
			temp.TablixRows = new TablixRows();
			temp.TablixRows.AddRange((IEnumerable<TablixRow>)TablixRows.Clone());
			return temp;
		}
	}

	#endregion

	#region TablixCells

	/// <summary>
	/// Reading adds one TablixCell for each TablixCell child in document order, and writing emits
	/// the cells in list order. Cell order therefore follows the order in which cells were read or
	/// added.
	/// </summary>
	public class TablixCells : List<TablixCell>
	{
		public TablixCells()
		{
		}

		public TablixCells(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixCells"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("TablixCell"))
					{
						Add(new TablixCell(serializer));
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixCells");

			foreach (TablixCell tablixCell in this)
			{
				tablixCell.WriteElement(serializer);
			}

			serializer.WriteEndElement();
		}
	}

	#endregion

	#region TablixCell

	public class TablixCell
	{
		public TablixCell()
		{
		}

		/// <summary>
		/// A child that is missing leaves CellContents and DataElementName null and leaves
		/// DataElementOutput at the enum's default value.
		/// </summary>
		public TablixCell(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixCell"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("CellContents"))
					{
						CellContents = new CellContents(serializer);
					}
					else if (serializer.IsValueElement("DataElementName"))
					{
						DataElementName = serializer.ReadValueElementValue();
					}
					else if (serializer.IsValueElement("DataElementOutput"))
					{
						DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
					}

				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixCell");

			// Children are always written in the order CellContents, DataElementName,
			// DataElementOutput, whatever order they were read in.
			if (CellContents != null)
			{
				CellContents.WriteElement(serializer);
			}
			// A null or empty name is left out, so an empty string read from the XML does not
			// survive a round trip.
			if (!string.IsNullOrEmpty(DataElementName))
			{
				serializer.WriteElementString("DataElementName", DataElementName);
			}
			// Auto counts as the unset value and is never written.
			// ShouldSerializeDataElementOutput applies the same test, so both paths agree on what
			// is the default.
			if (DataElementOutput != DataElementOutputs.Auto)
			{
				serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(DataElementOutput));
			}

			serializer.WriteEndElement();
		}

		public CellContents CellContents
		{
			get;
			set;
		}

		public string DataElementName
		{
			get;
			set;
		}

		[DefaultValue(DataElementOutputs.Auto)]
		public DataElementOutputs DataElementOutput
		{
			get;
			set;
		}

		/// <summary>
		/// CellContents gets its own copy through its Clone method, while the name string and the
		/// enum value are assigned directly.
		/// </summary>
		public object Clone()
		{
			TablixCell temp = new TablixCell();

			if (CellContents != null)
			{
				temp.CellContents = (CellContents)CellContents.Clone();
			}
			temp.DataElementName = DataElementName;
			temp.DataElementOutput = DataElementOutput;

			return temp;
		}

		/// <summary>
		/// The ShouldSerialize and Reset pair follows the System.ComponentModel naming pattern that
		/// property descriptors look up by name; it matches the DefaultValue of Auto declared on
		/// the property.
		/// </summary>
		public bool ShouldSerializeDataElementOutput()
		{
			return DataElementOutput != DataElementOutputs.Auto;
		}

		public void ResetDataElementOutput()
		{
			DataElementOutput = DataElementOutputs.Auto;
		}
	}

	#endregion

	#region TablixColumns

	public class TablixColumns : List<TablixColumn>
	{
		public TablixColumns()
		{
		}

		public TablixColumns(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixColumns"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("TablixColumn"))
					{
						Add(new TablixColumn(serializer));
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixColumns");

			foreach (TablixColumn tablixColumn in this)
			{
				tablixColumn.WriteElement(serializer);
			}

			serializer.WriteEndElement();
		}
	}

	#endregion

	#region TablixColumn

	public class TablixColumn
	{
		public TablixColumn()
		{
		}

		/// <summary>
		/// Only Width is read. Its text is parsed by the Size constructor, and any other child is
		/// read past.
		/// </summary>
		public TablixColumn(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixColumn"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsValueElement("Width"))
					{
						Width = new Size(serializer.ReadValueElementValue());
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixColumn");

			// A null Width produces an empty TablixColumn element. Otherwise
			// ReportUtil.GetSizeString turns the Size back into text.
			if (Width != null)
			{
				serializer.WriteElementString("Width", ReportUtil.GetSizeString(Width));
			}

			serializer.WriteEndElement();
		}

		public Size Width
		{
			get;
			set;
		}

		public object Clone()
		{
			TablixColumn temp = new TablixColumn();
			temp.Width = (Size)Width.Clone();

			return temp;
		}
	}

	#endregion

	#region TablixCorner

	public class TablixCorner
	{
		public TablixCorner()
		{
		}

		/// <summary>
		/// As with the body, the list starts empty, so TablixCornerRows is not null after reading
		/// even if the element has no TablixCornerRows child.
		/// </summary>
		public TablixCorner(ReportSerializer serializer)
		{
			TablixCornerRows = new TablixCornerRows();

			while (!serializer.IsEndElement("TablixCorner"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("TablixCornerRows"))
					{
						TablixCornerRows = new TablixCornerRows(serializer);
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixCorner");

			if (TablixCornerRows != null && TablixCornerRows.Count > 0)
				TablixCornerRows.WriteElement(serializer);

			serializer.WriteEndElement();
		}

		public TablixCornerRows TablixCornerRows
		{
			get;
			set;
		}

		/// <summary>
		/// The copy gets its own list instance, filled from Clone on the source list.
		/// </summary>
		public object Clone()
		{
			TablixCorner temp = new TablixCorner();

			temp.TablixCornerRows = new TablixCornerRows();
			temp.TablixCornerRows.AddRange((IEnumerable<TablixCornerRow>)TablixCornerRows.Clone());
			return temp;
		}
	}

	#endregion

	#region TablixCornerRows

	public class TablixCornerRows : List<TablixCornerRow>
	{
		public TablixCornerRows()
		{
		}

		public TablixCornerRows(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixCornerRows"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("TablixCornerRow"))
					{
						Add(new TablixCornerRow(serializer));
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixCornerRows");

			foreach (TablixCornerRow tablixCornerRow in this)
			{
				tablixCornerRow.WriteElement(serializer);
			}

			serializer.WriteEndElement();
		}
	}

	#endregion

	#region TablixCornerCells

	/// <summary>
	/// This list has no reading constructor. It writes its cells one after another without an
	/// enclosing element of its own, unlike the other lists here, which wrap their items.
	/// </summary>
	public class TablixCornerCells : List<TablixCornerCell>
	{
		internal void WriteElement(ReportSerializer serializer)
		{
			foreach (TablixCornerCell tablixCornerCell in this)
			{
				tablixCornerCell.WriteElement(serializer);
			}
		}
	}

	#endregion

	#region TablixCornerCell

	public class TablixCornerCell
	{
		public TablixCornerCell()
		{
		}

		/// <summary>
		/// Only CellContents is read; a corner cell carries no data element name or output setting.
		/// </summary>
		public TablixCornerCell(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixCornerCell"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("CellContents"))
					{
						CellContents = new CellContents(serializer);
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixCornerCell");

			if (CellContents != null)
			{
				CellContents.WriteElement(serializer);
			}

			serializer.WriteEndElement();
		}

		public CellContents CellContents
		{
			get;
			set;
		}

		public object Clone()
		{
			TablixCornerCell temp = new TablixCornerCell();

			if (CellContents != null)
			{
				temp.CellContents = (CellContents)CellContents.Clone();
			}
			return temp;
		}
	}

	#endregion

	#region TablixHeader

	public class TablixHeader
	{
		public TablixHeader()
		{
		}

		/// <summary>
		/// Size is parsed from its text and CellContents is read as a subtree. Either one stays
		/// null if its element is absent, and is then left out on write.
		/// </summary>
		public TablixHeader(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixHeader"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsValueElement("Size"))
					{
						Size = new Size(serializer.ReadValueElementValue());
					}
					else if (serializer.IsElement("CellContents"))
					{
						CellContents = new CellContents(serializer);
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixHeader");

			if (Size != null)
			{
				// Size is written before CellContents, so that order is kept on every write,
				// whatever order the children were read in.
				serializer.WriteElementString("Size", ReportUtil.GetSizeString(Size));
			}
			if (CellContents != null)
			{
				CellContents.WriteElement(serializer);
			}

			serializer.WriteEndElement();
		}

		public Size Size
		{
			get;
			set;
		}

		public CellContents CellContents
		{
			get;
			set;
		}

		public object Clone()
		{
			TablixHeader temp = new TablixHeader();
			if (Size != null)
				temp.Size = (Size)Size.Clone();
			if (CellContents != null)
				temp.CellContents = (CellContents)CellContents.Clone();
			return temp;
		}
	}

	#endregion

	#region TablixHierarchy
	/// <summary>
	/// Base for the row and column hierarchies. It holds only the member list and its reading and
	/// writing, while each subclass supplies its own wrapper element name, loop and Clone.
	/// </summary>
	public class TablixHierarchy
	{
		public TablixHierarchy()
		{
		}

		/// <summary>
		/// Sets TablixMembers to an empty list if it is still null, then fills it only when the
		/// serializer is on a TablixMembers element. The hierarchy constructors call this for every
		/// node that CanIgnore does not skip, so a list read earlier is kept by later calls.
		/// </summary>
		internal void UpdateBaseProperty(ReportSerializer serializer)
		{
			if (TablixMembers == null)
				TablixMembers = new TablixMembers();

			if (serializer.IsElement("TablixMembers"))
			{

				TablixMembers = new TablixMembers(serializer);
			}
		}

		internal void WriteBaseElement(ReportSerializer serializer)
		{
			// A null or empty member list writes nothing, which leaves an empty hierarchy element.
			if (TablixMembers != null && TablixMembers.Count() > 0)
				TablixMembers.WriteElement(serializer);
		}

		public TablixMembers TablixMembers
		{
			get;
			set;
		}
	}

	#endregion

	#region TablixRowHierarchy

	public class TablixRowHierarchy : TablixHierarchy
	{
		public TablixRowHierarchy()
		{
		}

		/// <summary>
		/// If every node inside the element is ignorable, UpdateBaseProperty is never called and
		/// TablixMembers stays null, because nothing else in the reading path sets it.
		/// </summary>
		public TablixRowHierarchy(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixRowHierarchy"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					UpdateBaseProperty(serializer);
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixRowHierarchy");

			base.WriteBaseElement(serializer);

			serializer.WriteEndElement();
		}

		/// <summary>
		/// The copy gets a new member list filled from Clone on the source list, so changes to its
		/// members list do not affect the source.
		/// </summary>
		public object Clone()
		{
			TablixRowHierarchy temp = new TablixRowHierarchy();

			temp.TablixMembers = new TablixMembers();
			temp.TablixMembers.AddRange((IEnumerable<TablixMember>)TablixMembers.Clone());
			return temp;
		}
	}

	#endregion

	#region TablixColumnHierarchy

	public class TablixColumnHierarchy : TablixHierarchy
	{
		public TablixColumnHierarchy()
		{
		}

		public TablixColumnHierarchy(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixColumnHierarchy"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					UpdateBaseProperty(serializer);
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixColumnHierarchy");

			base.WriteBaseElement(serializer);

			serializer.WriteEndElement();
		}

		public object Clone()
		{
			TablixColumnHierarchy temp = new TablixColumnHierarchy();

			temp.TablixMembers = new TablixMembers();
			temp.TablixMembers.AddRange((IEnumerable<TablixMember>)TablixMembers.Clone());
			return temp;
		}
	}

	#endregion

	#region TablixMembers

	public class TablixMembers : List<TablixMember>
	{
		public TablixMembers()
		{
		}

		/// <summary>
		/// Each TablixMember child is read by its own constructor. That constructor has to read
		/// through its own end tag, so that a TablixMembers end tag inside it does not end this
		/// loop early.
		/// </summary>
		public TablixMembers(ReportSerializer serializer)
		{
			while (!serializer.IsEndElement("TablixMembers"))
			{
				serializer.Read();
				if (!serializer.CanIgnore())
				{
					if (serializer.IsElement("TablixMember"))
					{
						Add(new TablixMember(serializer));
					}
				}
			}
		}

		internal void WriteElement(ReportSerializer serializer)
		{
			serializer.WriteStartElement("TablixMembers");

			foreach (TablixMember tablixMember in this)
			{
				tablixMember.WriteElement(serializer);
			}

			serializer.WriteEndElement();
		}
	}

	#endregion

}
