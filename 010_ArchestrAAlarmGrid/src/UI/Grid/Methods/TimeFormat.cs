/*
 * Exposes the grid's time format and time type as properties that read and write through GridMgr,
 * which the constructor taking an IGridMgr supplies. Only Format is written to XML, as the
 * attribute TimeFormat, and read back from it.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.Methods
{
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.Serialization;

	public class TimeFormat : BaseMethod, IXmlSerializable
	{
		public TimeFormat()
		{
		}

		public TimeFormat(IGridMgr gridMgr)
		{
			GridMgr = gridMgr;
		}


		#region Property
		public string Format
		{
			get { return GridMgr.GetTimeFormat(); }
			set { GridMgr.SetTimeFormat(value); }
		}

		public bool Type
		{
			get { return GridMgr.GetTimeType(); }
			set { GridMgr.SetTimeType(value); }
		}
		#endregion

		#region Methods

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			Format = reader["TimeFormat"];
			// Skip moves the reader past the whole element after its attribute has been read.
			reader.Skip();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("TimeFormat", Format); 
		}
		#endregion
	}
}
