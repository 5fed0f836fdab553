/*
 * Holds one trend pen's drawing settings as six plain integers (width, dash style, decimal places,
 * number format, plot type and retrieval mode) and copies them to and from an XML PenStyle
 * element. Save appends a new PenStyle child under a node the caller gives, writing width and
 * decimals as invariant digits and the other four as enum member names. Load finds the first
 * PenStyle child of the node it gets and reads each attribute back, using a fixed default for any
 * attribute that is missing or does not parse. Clone gives a separate copy carrying all six
 * values.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace ArchestrA.HistClient.UI
{
	/// <summary>
	/// aaPenStyle
	/// </summary>
	/// <remarks>Defines the pen style for a trend pen</remarks>
	public class aaPenStyle
	{
		#region Private Variables

		/// <summary>
		/// Save and Load share these element and attribute names. Renaming one changes the XML
		/// layout, and older files would then fall back to defaults on load.
		/// </summary>
		private const string xmlElement_PenStyle = "PenStyle";
		private const string xmlAttribute_Width = "Width";
		private const string xmlAttribute_Style = "Style";
		private const string xmlAttribute_PlotType = "PlotType";
		private const string xmlAttribute_DecimalPlaces = "DecimalPlaces";
		private const string xmlAttribute_Format = "Format";
		private const string xmlAttribute_RetrievalMode = "RetrievalMode";

		/// <summary>
		/// Style holds a System.Drawing.Drawing2D.DashStyle value as an int. Format, type and
		/// retrieval mode hold penFormat, penType and penRetrievalMode values. Nothing here checks
		/// that any of them is a defined member.
		/// </summary>
		private int				m_width;
		private int				m_style;
		private int				m_decimal;
		private int				m_format;
		private int				m_type;
		private int				m_retrievalMode;


		#endregion
		#region Constructors

		/// <summary>
		/// aaPenStyle Constructor
		/// </summary>
		/// <param name="width"></param>
		/// <param name="style"></param>
		/// <param name="dec"></param>
		/// <param name="format"></param>
		/// <param name="type"></param>
		/// <param name="rMode"></param>
		public aaPenStyle ( int width, int style, int dec, int format, int type, int rMode )
		{
			m_width		= width;
			m_style		= style;
			m_decimal	= dec;
			m_format	= format;
			m_type		= type;
			m_retrievalMode = rMode;
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Width
		/// </summary>
		public int Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		/// <summary>
		/// Style
		/// </summary>
		public int Style
		{
			get { return m_style; }
			set { m_style = value; }
		}

		/// <summary>
		/// Decimal
		/// </summary>
		public int Decimal
		{
			get { return m_decimal; }
			set { m_decimal = value; }
		}

		/// <summary>
		/// Format
		/// </summary>
		public int Format
		{
			get { return m_format; }
			set { m_format = value; }
		}

		/// <summary>
		/// Type
		/// </summary>
		public int Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		/// <summary>
		/// RetrievalMode
		/// </summary>
		public int RetrievalMode
		{
			get { return m_retrievalMode; }
			set { m_retrievalMode = value; }
		}


		#endregion


		#region Public Methods

	

		/// <summary>
		/// to clone the aaPenStyle
		/// </summary>
		/// <returns>aaPenStyle</returns>
		public aaPenStyle Clone ( )
		{
			// These constructor arguments have no effect on the result, because all six properties
			// are overwritten just below from this instance.
			aaPenStyle newItem = new aaPenStyle ( 1, 0, 0, 0, 1, 0 );
			newItem.Decimal = this.Decimal;
			newItem.Format = this.Format;
			newItem.RetrievalMode = this.RetrievalMode;
			newItem.Style = this.Style;
			newItem.Type = this.Type;
			newItem.Width = this.Width;
			return newItem;
		}

		/// <summary>
		/// to save the aaPenStyle
		/// </summary>
		/// <param name="document">IXPathNavigable</param>
		/// <param name="node">node</param>
		public void Save ( System.Xml.XPath.IXPathNavigable document, System.Xml.XPath.IXPathNavigable node )
		{
			XmlNode nodeIn = node as XmlNode;
			XmlDocument xmlDoc = document as XmlDocument;

			// If either argument fails its cast to XmlNode or XmlDocument, the call returns
			// without appending anything.
			if ( nodeIn != null && xmlDoc != null )
			{
				// Pen Style Node
				XmlNode nodePenStyle = nodeIn.AppendChild ( xmlDoc.CreateElement ( aaPenStyle.xmlElement_PenStyle ) );

				// Width
				XmlAttribute xmlAttr_PenStyleWidth = xmlDoc.CreateAttribute ( aaPenStyle.xmlAttribute_Width );
				xmlAttr_PenStyleWidth.Value = this.Width.ToString ( CultureInfo.InvariantCulture );
				nodePenStyle.Attributes.SetNamedItem ( xmlAttr_PenStyleWidth );



				// Decimal Place
				XmlAttribute xmlAttr_PenStyleDecimal = xmlDoc.CreateAttribute ( aaPenStyle.xmlAttribute_DecimalPlaces );
				xmlAttr_PenStyleDecimal.Value = this.Decimal.ToString ( CultureInfo.InvariantCulture );
				nodePenStyle.Attributes.SetNamedItem ( xmlAttr_PenStyleDecimal );

				// Format
				XmlAttribute xmlAttr_PenStyleFormat = xmlDoc.CreateAttribute ( xmlAttribute_Format );
				// Enum.ToObject accepts any int. A value with no named member is written as its
				// digits (for example 42 becomes "42"), and Enum.TryParse in Load still reads that
				// back as 42.
				penFormat enPenFormat = ( penFormat ) Enum.ToObject ( typeof ( penFormat ), Format );
				xmlAttr_PenStyleFormat.Value = enPenFormat.ToString ( );
				nodePenStyle.Attributes.SetNamedItem ( xmlAttr_PenStyleFormat );

				// Retrieval Mode
				XmlAttribute xmlAttr_PenStyleRetrievalMode = xmlDoc.CreateAttribute ( xmlAttribute_RetrievalMode );
				penRetrievalMode enPenMode = ( penRetrievalMode ) Enum.ToObject ( typeof ( penRetrievalMode ), RetrievalMode );
				xmlAttr_PenStyleRetrievalMode.Value = enPenMode.ToString ( );
				nodePenStyle.Attributes.SetNamedItem ( xmlAttr_PenStyleRetrievalMode );

				// Trend Pen Style
				XmlAttribute xmlAttr_PenStyle = xmlDoc.CreateAttribute ( aaPenStyle.xmlAttribute_Style );
				// Example: Style 1 maps to DashStyle.Dash and is stored as "Dash", and Load parses
				// "Dash" back to 1.
				DashStyle dashStyle = ( DashStyle ) Enum.ToObject ( typeof ( DashStyle ), Style );
				xmlAttr_PenStyle.Value = dashStyle.ToString ( );
				nodePenStyle.Attributes.SetNamedItem ( xmlAttr_PenStyle );

				// PenType
				XmlAttribute xmlAttr_PenType = xmlDoc.CreateAttribute ( aaPenStyle.xmlAttribute_PlotType );
				penType plot = ( penType ) Enum.ToObject ( typeof ( penType ), Type );
				xmlAttr_PenType.Value = plot.ToString ( );
				nodePenStyle.Attributes.SetNamedItem ( xmlAttr_PenType );
			}
		}

		/// <summary>
		/// to load the aaPenStyle
		/// </summary>
		/// <param name="nodeIn">IXPathNavigable</param>
		public void Load ( System.Xml.XPath.IXPathNavigable nodeIn )
		{
			XmlNode node = nodeIn as XmlNode;

			if ( node != null )
			{
				// Pen Style Node
				XmlNode nodePenStyle = node.SelectSingleNode ( aaPenStyle.xmlElement_PenStyle );

				// With no PenStyle child, every field keeps its current value. The per-attribute
				// defaults below apply only once the element exists.
				if ( nodePenStyle != null )
				{
					// Pen Width Node
					XmlNode nodePenWidth = nodePenStyle.Attributes.GetNamedItem ( aaPenStyle.xmlAttribute_Width );

					// int.TryParse writes 0 into m_width when it fails, so this explicit reset is
					// what gives the default width of 1.
					if ( nodePenWidth == null || !int.TryParse ( nodePenWidth.Value, out m_width ) )
					{
						m_width = 1;
					}

					// Format
					XmlNode nodeFormat = nodePenStyle.Attributes.GetNamedItem ( xmlAttribute_Format );
					// Each enum-backed field is first set to its default and is replaced only when
					// the attribute parses as a member name or a number. Enum.TryParse is
					// case-sensitive here, so "dash" would fall back to Solid.
					m_format = ( int ) penFormat.penFormatNone;

					penFormat enPenFormat;

					if ( nodeFormat != null && Enum.TryParse<penFormat> ( nodeFormat.Value, out enPenFormat ) )
					{
						m_format = ( int ) enPenFormat;
					}

					// Pen Decimal Node
					XmlNode nodePenDecimal = nodePenStyle.Attributes.GetNamedItem ( aaPenStyle.xmlAttribute_DecimalPlaces );

					if ( nodePenDecimal == null || !int.TryParse ( nodePenDecimal.Value, out m_decimal ) )
					{
						m_decimal = 0;
					}

					// Pen Type Node
					XmlNode nodePenType = nodePenStyle.Attributes.GetNamedItem ( xmlAttribute_PlotType );

					m_type = ( int ) penType.TrendPoint;
					penType enPen;

					if ( nodePenType != null && Enum.TryParse<penType> ( nodePenType.Value, out enPen ) )
					{
						m_type = ( int ) enPen;
					}

					// Retrieval Mode
					XmlNode nodeRetrievalMode = nodePenStyle.Attributes.GetNamedItem ( xmlAttribute_RetrievalMode );

					m_retrievalMode = ( int ) penRetrievalMode.penNoRetrievalMode;
					penRetrievalMode enMode;

					if ( nodeRetrievalMode != null && Enum.TryParse<penRetrievalMode> ( nodeRetrievalMode.Value, out enMode ) )
					{
						m_retrievalMode = ( int ) enMode;
					}

					// Trend Pen Style
					XmlNode nodePenStyle1 = nodePenStyle.Attributes.GetNamedItem ( aaPenStyle.xmlAttribute_Style );

					m_style = ( int ) DashStyle.Solid;
					DashStyle penStyle;

					if ( nodePenStyle1 != null && Enum.TryParse<DashStyle> ( nodePenStyle1.Value, out penStyle ) )
					{
						m_style = ( int ) penStyle;
					}

				}
			}
		}

		#endregion
	}
}
