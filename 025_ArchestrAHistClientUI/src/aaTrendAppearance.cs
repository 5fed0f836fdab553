/*
 * Keeps the look of a trend chart as private fields, with starting values from SetDefaultValues.
 * These cover plot-area, gradient and label colours, the highlighted-pen settings, grid lines, two
 * time cursors, and the counts of axis values and grid lines. The same state persists two ways: a
 * fixed-order binary stream through IBinaryWriter/IBinaryReader, and an XML tree of PlotArea,
 * XTimeAxis and YValueAxis elements. The colour, width and dash-style triples for the grid and
 * both cursors go through one pair of static helpers, and single colours go through aaPenItem's
 * colour helpers. When a flag or count attribute is missing, XML Load falls back to the same value
 * SetDefaultValues uses.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using ArchestrA.Visualization.GraphicLibraryPublic;
using System.Xml;
using System.Xml.XPath;

namespace ArchestrA.HistClient.UI
{
	#region Class aaTrendAppearance

	/// <summary>
	/// Clone, both Save methods and both Load methods ignore the editor site and the error flag.
	/// Only Dispose touches the site.
	/// </summary>
	public class aaTrendAppearance : IDisposable
	{
		#region Private Variables

		// XML Element names
		private const string xmlElement_PlotArea = "PlotArea";
		/// <summary>
		/// These names make up the XML layout that Load reads back. Width, Style and Color are
		/// reused by Grid, Cursor1 and Cursor2, and NumberOfValues and GridLinesPerValue by both
		/// axes, so they stay distinct only through their parent element.
		/// </summary>
		private const string xmlElement_Gradient = "Gradient";
		private const string xmlAttribute_SingleTagMode = "SingleTagMode";
		private const string xmlAttribute_GradientType = "GradientType";
		private const string xmlElement_Grid = "Grid";
		private const string xmlElement_HighlightedPen = "HighlightPen";
		private const string xmlAttribute_AllowHighlightedPen = "AllowHighlightPen";
		private const string xmlAttribute_ShowVerticalGrid = "ShowVerticalGrid";
		private const string xmlAttribute_ShowHorizontalGrid = "ShowHorizontalGrid";
		private const string xmlElement_BackgroundColor = "BackgroundColor";
		private const string xmlElement_BorderColor = "BorderColor";
		private const string xmlElement_EndColor = "EndColor";
		private const string xmlElement_LabelColor = "LabelColor";
		private const string xmlElement_HighlightColor = "HighlightColor";
		private const string xmlAttribute_HighlightWidth = "HighlightPenWidth";
		private const string xmlElement_XTimeAxis = "XTimeAxis";
		private const string xmlAttribute_ShowCursor = "ShowCursor";
		private const string xmlElement_Cursor1 = "Cursor1";
		private const string xmlElement_Cursor2 = "Cursor2";
		private const string xmlElement_Color = "Color";
		private const string xmlAttribute_Width = "Width";
		private const string xmlAttribute_Style = "Style";
		private const string xmlAttribute_NoofValues = "NumberOfValues";
		private const string xmlAttribute_GridLinesPerValue = "GridLinesPerValue";
		private const string xmlElement_YValueAxis = "YValueAxis";
		private const string xmlAttribute_ValueAxisLabel = "ValueAxisLabel";

		/// <summary>
		/// Within this class it is written only by Validate, which sets it to false.
		/// </summary>
		internal bool m_hasErrors;

		// Private data
		private bool m_singleMode;
		/// <summary>
		/// Colours are kept as System.Drawing.Color structs. Binary Save stores each as its 32-bit
		/// ARGB int and binary Load rebuilds it with Color.FromArgb, so a named colour such as
		/// White comes back as an unnamed colour with the same channels.
		/// </summary>
		private System.Drawing.Color m_bgColor;
		private System.Drawing.Color m_bLblColor;
		private System.Drawing.Color m_gradientColor;
		/// <summary>
		/// m_gradientType holds an aaTrendGradientType value and m_valueLabel an
		/// aaValueAxisLabelEnumeration value, both as ints. The XML Save casts them back to those
		/// enums to write member names.
		/// </summary>
		private int m_gradientType;
		private bool m_allowHighlightPen;
		private System.Drawing.Color m_hightlightColor;
		private int m_highlightWidth;
		private bool m_showHGrid;
		private bool m_showVGrid;
		private System.Drawing.Color m_gridColor;
		private int m_gridWidth;
		/// <summary>
		/// m_gridStyle, m_style1 and m_style2 hold DashStyle values as ints (0 is Solid). The
		/// colour-width-style helpers convert them to and from names.
		/// </summary>
		private int m_gridStyle;
		private int m_numXValue;
		private int m_gridLinesX;
		private bool m_showCursor;
		private System.Drawing.Color m_color1;
		private System.Drawing.Color m_color2;
		private int m_width1;
		private int m_width2;
		private int m_style1;
		private int m_style2;
		private System.Drawing.Color m_plotBColor;
		private int m_numYValue;
		private int m_gridLinesY;
		private int m_valueLabel;

		/// <summary>
		/// It is assigned only through the write-only EditorSite property and cleared in Dispose.
		/// Nothing in this class reads it.
		/// </summary>
		private ICustomConfigurationSite m_editorSite;

		/// <summary>
		/// Gets Has Errors
		/// </summary>
		internal bool HasErrors
		{
			get { return m_hasErrors; }
		}

		//use invariant culture
		System.IFormatProvider provider = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.InvariantCulture.ToString ());
		#endregion


		#region Constructors & Destructors

		// Constructor for default

		/// <summary>
		/// aaTrendAppearance Constructor
		/// </summary>
		public aaTrendAppearance ()
		{
			// Every field starts from SetDefaultValues. An XML load with missing elements, or a
			// binary load that stops early, leaves these values in place for whatever it did not
			// read.
			SetDefaultValues ();
		}

		/// <summary>
		/// SetDefaultValues
		/// </summary>
		public void SetDefaultValues ()
		{
			//Defaults for Trend Appearance

			//plot area defaults

			//single tag mode defaults
			m_singleMode = false;

			//grid defaults
			m_showHGrid = true;
			m_showVGrid = true;
			// These values are repeated as the fallbacks in the XML Load: highlight width 2, both
			// grids shown, cursor hidden, and the axis counts below. Changing a default here
			// without changing it there makes a new instance and a loaded one disagree.
			m_highlightWidth = 2;
			m_gridWidth = 1;
			m_gradientType = 0;
			m_gridStyle = 0;

			//cannot use GraphicsLibrary's Default -- it returns some red color
			m_bgColor =  System.Drawing.Color.White; 
			m_gradientColor = System.Drawing.Color.White; 
			m_hightlightColor = System.Drawing.Color.Yellow; 
			m_gridColor = System.Drawing.Color.LightGray;
			m_allowHighlightPen = true;
			//x time axis defaults
			m_showCursor = false;
			m_width1 = 1;
			m_width2 = 1;
			m_style1 = 0;
			m_style2 = 0;
			m_valueLabel = 0;
			// The time axis gets 6 values with 3 grid lines per value. The value axis below gets 6
			// values with 2 grid lines each.
			m_numXValue = 6;
			m_gridLinesX = 3;

			//y value axis defaults
			m_numYValue = 6;
			m_gridLinesY = 2;

			m_color1 =  System.Drawing.Color.Red;
			m_color2 = System.Drawing.Color.Blue; 
			m_plotBColor = System.Drawing.Color.Black; 
			m_bLblColor = System.Drawing.Color.Black; 
		}

		#endregion


		#region Single Tag Mode

		// SingleMode
		/// <summary>
		/// SingleMode
		/// </summary>
		public bool SingleMode
		{
			get { return m_singleMode; }
			set { m_singleMode = value; }
		}

		#endregion


		#region BgColor

		// BgColor
		/// <summary>
		/// BgColor
		/// </summary>
		public System.Drawing.Color BgColor
		{
			get { return m_bgColor; }
			set { m_bgColor = value; }
		}

		#endregion


		#region GradientColor

		// GradientColor
		/// <summary>
		/// GradientColor
		/// </summary>
		public System.Drawing.Color GradientColor
		{
			get { return m_gradientColor; }
			set { m_gradientColor = value; }
		}

		#endregion


		#region GradientType

		// GradientType
		/// <summary>
		/// GradientType
		/// </summary>
		public int GradientType
		{
			get { return m_gradientType; }
			set { m_gradientType = value; }
		}

		#endregion


		#region AllowHighlightPen

		// AllowHighlightPen
		/// <summary>
		/// AllowHighlightPen
		/// </summary>
		public bool AllowHighlightPen
		{
			get { return m_allowHighlightPen; }
			set { m_allowHighlightPen = value; }
		}

		#endregion


		#region HightlightColor

		// HightlightColor
		/// <summary>
		/// HightlightColor
		/// </summary>
		public System.Drawing.Color HightlightColor
		{
			get { return m_hightlightColor; }
			set { m_hightlightColor = value; }
		}

		#endregion


		#region HighlightWidth

		// HighlightWidth
		/// <summary>
		/// HighlightWidth
		/// </summary>
		public int HighlightWidth
		{
			get { return m_highlightWidth; }
			set { m_highlightWidth = value; }
		}

		#endregion

		#region ShowHGrid

		// ShowHGrid
		/// <summary>
		/// ShowHGrid
		/// </summary>
		public bool ShowHGrid
		{
			get { return m_showHGrid; }
			set { m_showHGrid = value; }
		}

		#endregion


		#region ShowVGrid

		// ShowVGrid
		/// <summary>
		/// ShowVGrid
		/// </summary>
		public bool ShowVGrid
		{
			get { return m_showVGrid; }
			set { m_showVGrid = value; }
		}

		#endregion


		#region GridColor

		// GridColor
		/// <summary>
		/// GridColor
		/// </summary>
		public System.Drawing.Color GridColor
		{
			get { return m_gridColor; }
			set { m_gridColor = value; }
		}

		#endregion


		#region GridWidth

		// GridWidth
		/// <summary>
		/// GridWidth
		/// </summary>
		public int GridWidth
		{
			get { return m_gridWidth; }
			set { m_gridWidth = value; }
		}

		#endregion


		#region GridStyle

		// GridStyle
		/// <summary>
		/// GridStyle
		/// </summary>
		public int GridStyle
		{
			get { return m_gridStyle; }
			set { m_gridStyle = value; }
		}

		#endregion


		#region NumXValue

		// NumXValue
		/// <summary>
		/// NumXValue
		/// </summary>
		public int NumXValue
		{
			get { return m_numXValue; }
			set { m_numXValue = value; }
		}

		#endregion


		#region GridLinesX

		// GridLinesX
		/// <summary>
		/// GridLinesX
		/// </summary>
		public int GridLinesX
		{
			get { return m_gridLinesX; }
			set { m_gridLinesX = value; }
		}

		#endregion


		#region ShowCursor

		// ShowCursor
		/// <summary>
		/// ShowCursor
		/// </summary>
		public bool ShowCursor
		{
			get { return m_showCursor; }
			set { m_showCursor = value; }
		}

		#endregion


		#region Color1

		// Color1
		/// <summary>
		/// Color1
		/// </summary>
		public System.Drawing.Color Color1
		{
			get { return m_color1; }
			set { m_color1 = value; }
		}

		#endregion


		#region Color2

		// Color2
		/// <summary>
		/// Color2
		/// </summary>
		public System.Drawing.Color Color2
		{
			get { return m_color2; }
			set { m_color2 = value; }
		}

		#endregion


		#region Width1

		// Width1
		/// <summary>
		/// Width1
		/// </summary>
		public int Width1
		{
			get { return m_width1; }
			set { m_width1 = value; }
		}

		#endregion


		#region Width2

		// Width2
		/// <summary>
		/// Width2
		/// </summary>
		public int Width2
		{
			get { return m_width2; }
			set { m_width2 = value; }
		}

		#endregion


		#region Style1

		// Style1
		/// <summary>
		/// Style1
		/// </summary>
		public int Style1
		{
			get { return m_style1; }
			set { m_style1 = value; }
		}

		#endregion


		#region Style2

		// Style2
		/// <summary>
		/// Style2
		/// </summary>
		public int Style2
		{
			get { return m_style2; }
			set { m_style2 = value; }
		}

		#endregion


		#region NumYValue

		// NumYValue
		/// <summary>
		/// NumYValue
		/// </summary>
		public int NumYValue
		{
			get { return m_numYValue; }
			set { m_numYValue = value; }
		}

		#endregion


		#region GridLinesY

		// GridLinesY
		/// <summary>
		/// GridLinesY
		/// </summary>
		public int GridLinesY
		{
			get { return m_gridLinesY; }
			set { m_gridLinesY = value; }
		}

		#endregion


		#region ValueLabel

		// ValueLabel
		/// <summary>
		/// ValueLabel
		/// </summary>
		public int ValueLabel
		{
			get { return m_valueLabel; }
			set { m_valueLabel = value; }
		}

		#endregion

		#region EditorSite

		/// <summary>
		/// Write-only. The site is kept only so Dispose can release it, and Clone does not copy it.
		/// </summary>
		internal ICustomConfigurationSite EditorSite
		{
			set { m_editorSite = value; }
		}

		#endregion

		#region BackgroundLabelColor

		// BackgroundLabelColor
		/// <summary>
		/// BackgroundLabelColor
		/// </summary>
		public System.Drawing.Color BackgroundLabelColor
		{
			get { return m_bLblColor; }
			set { m_bLblColor = value; }
		}

		#endregion


		#region PlotAreaBorderColor

		// PlotAreaBorderColor
		/// <summary>
		/// PlotAreaBorderColor
		/// </summary>
		public System.Drawing.Color PlotAreaBorderColor
		{
			get { return m_plotBColor; }
			set { m_plotBColor = value; }
		}

		#endregion

		#region Public Methods

		#region Clone

		// Clone function for the trend appearance
		/// <summary>
		/// to clone the aaTrendAppearance
		/// </summary>
		/// <returns>aaTrendAppearance</returns>
		public aaTrendAppearance Clone ()
		{
			//create a new copy of this class
			aaTrendAppearance newItem = new aaTrendAppearance ();

			//copy all data
			newItem.m_bgColor = this.m_bgColor;
			// The constructor has already applied the defaults, and every appearance field is then
			// overwritten. The copy therefore matches this instance, except that its editor site
			// stays null and its error flag false. Colours are structs, so the copy shares no
			// state with the original.
			newItem.m_color1 = this.m_color1;
			newItem.m_color2 = this.m_color2;
			newItem.m_gradientColor = this.m_gradientColor;
			newItem.m_gradientType = this.m_gradientType;
			newItem.m_gridColor = this.m_gridColor;
			newItem.m_gridLinesX = this.m_gridLinesX;
			newItem.m_gridLinesY = this.m_gridLinesY;
			newItem.m_gridStyle = this.m_gridStyle;
			newItem.m_gridWidth = this.m_gridWidth;
			// These three read through the public properties, which return the same fields, so the
			// result matches a direct field copy.
			newItem.m_allowHighlightPen = this.AllowHighlightPen;
			newItem.m_highlightWidth = this.HighlightWidth;
			newItem.m_hightlightColor = this.HightlightColor;
			newItem.m_numXValue = this.m_numXValue;
			newItem.m_numYValue = this.m_numYValue;
			newItem.m_showCursor = this.m_showCursor;
			newItem.m_showHGrid = this.m_showHGrid;
			newItem.m_showVGrid = this.m_showVGrid;
			newItem.m_singleMode = this.m_singleMode;
			newItem.m_style1 = this.m_style1;
			newItem.m_style2 = this.m_style2;
			newItem.m_valueLabel = this.m_valueLabel;
			newItem.m_width1 = this.m_width1;
			newItem.m_width2 = this.m_width2;
			newItem.m_plotBColor = this.m_plotBColor;
			newItem.m_bLblColor = this.m_bLblColor;

			return newItem;
		}

		#endregion


		#region Clear

		// Clear
		/// <summary>
		/// to clear the aaTrendAppearance
		/// </summary>
		public void Clear ()
		{
			// Resets only the appearance values. The editor site and the error flag are left as
			// they are.
			this.SetDefaultValues ();
		}
		#endregion


		#region Validate

		// Validate
		/// <summary>
		/// to validage the aaTrendAppearance
		/// </summary>
		/// <param name="compileData">compileData</param>
		public void Validate ( ICompiledData compileData )
		{
			// No checks are made here. After this call HasErrors is false whatever the compiled
			// data holds.
			m_hasErrors = false;
		}

		#endregion


		#region Load

		// Load
		/// <summary>
		/// to load the aaTrendAppearance
		/// </summary>
		/// <param name="reader">IBinaryReader</param>
		public void Load ( IBinaryReader reader )
		{
			// The read order must match Save value for value: colours as ARGB ints, with ints and
			// booleans interleaved. Any exception from the reader, such as one from an empty or
			// short stream, is swallowed. Fields read before the failure keep their new values and
			// the rest keep what they held, so a stream missing only the last int leaves the label
			// colour unchanged.
			try
			{
				m_bgColor = Color.FromArgb ( reader.ReadInt32 () );
				m_color1 = Color.FromArgb ( reader.ReadInt32 () );
				m_color2 = Color.FromArgb ( reader.ReadInt32 () );
				m_gradientColor = Color.FromArgb ( reader.ReadInt32 () );
				m_gradientType = reader.ReadInt32 ();
				m_gridColor = Color.FromArgb ( reader.ReadInt32 () );
				m_gridLinesX = reader.ReadInt32 ();
				m_gridLinesY = reader.ReadInt32 ();
				m_gridStyle = reader.ReadInt32 ();
				m_gridWidth = reader.ReadInt32 ();

				// This boolean sits between grid width and highlight width in both Save and Load.
				// Moving it on one side only shifts every later value by the wrong size.
				this.m_allowHighlightPen = reader.ReadBoolean ();
				m_highlightWidth = reader.ReadInt32 ();
				m_hightlightColor = Color.FromArgb ( reader.ReadInt32 () );

				m_numXValue = reader.ReadInt32 ();
				m_numYValue = reader.ReadInt32 ();
				m_showCursor = reader.ReadBoolean ();

				m_showHGrid = reader.ReadBoolean ();
				m_showVGrid = reader.ReadBoolean ();
				m_singleMode = reader.ReadBoolean ();

				m_style1 = reader.ReadInt32 ();
				m_style2 = reader.ReadInt32 ();
				m_valueLabel = reader.ReadInt32 ();
				m_width1 = reader.ReadInt32 ();
				m_width2 = reader.ReadInt32 ();
				m_plotBColor = Color.FromArgb ( reader.ReadInt32 () );
				m_bLblColor = Color.FromArgb ( reader.ReadInt32 () );


			}
			catch
			{
				// Since empty values are saved if no changes are made in
				// UI, do not show any errors
			}
		}
		#endregion

		#region Save

		// Save
		/// <summary>
		/// to save the aaTrendAppearance
		/// </summary>
		/// <param name="writer">IBinaryWriter</param>
		public void Save ( IBinaryWriter writer )
		{
			// Convert.ToInt32 of an int returns the same int, so each colour is written as its
			// ToArgb value. For example, opaque white is 0xFFFFFFFF, which is written as -1.
			writer.Write ( Convert.ToInt32 ( m_bgColor.ToArgb (), provider ) );
			writer.Write ( Convert.ToInt32 ( m_color1.ToArgb (), provider ) );
			writer.Write ( Convert.ToInt32 ( m_color2.ToArgb (), provider ) );
			writer.Write ( Convert.ToInt32 ( m_gradientColor.ToArgb (), provider ) );
			writer.Write ( m_gradientType );
			writer.Write ( Convert.ToInt32 ( m_gridColor.ToArgb (), provider ) );
			writer.Write ( m_gridLinesX );
			writer.Write ( m_gridLinesY );
			writer.Write ( m_gridStyle );
			writer.Write ( m_gridWidth );

			// Booleans use the writer's boolean overload, and Load must read them with ReadBoolean
			// at the same positions.
			writer.Write ( this.m_allowHighlightPen );
			writer.Write ( m_highlightWidth );
			writer.Write ( Convert.ToInt32 ( m_hightlightColor.ToArgb (), provider ) );

			writer.Write ( m_numXValue );
			writer.Write ( m_numYValue );
			writer.Write ( m_showCursor );
			writer.Write ( m_showHGrid );
			writer.Write ( m_showVGrid );
			writer.Write ( m_singleMode );

			writer.Write ( m_style1 );
			writer.Write ( m_style2 );
			writer.Write ( m_valueLabel );
			writer.Write ( m_width1 );
			writer.Write ( m_width2 );
			writer.Write ( Convert.ToInt32 ( m_plotBColor.ToArgb (), provider ) );
			writer.Write ( Convert.ToInt32 ( m_bLblColor.ToArgb (), provider ) );
		}

		#endregion
		#region Saves Trend Appearance Properties

		// SaveAppearanceProperties

		/// <summary>
		/// Saves appearance
		/// </summary>
		/// <param name="document">IXPathNavigable reference</param>
		/// <param name="nodeIn">IXPathNavigable reference</param>
		public void Save ( IXPathNavigable document, IXPathNavigable nodeIn )
		{

			// Both casts must succeed, or nothing is appended.
			XmlNode node = nodeIn as XmlNode;
			XmlDocument xmlDoc = document as XmlDocument;

			if ( node != null && xmlDoc != null )
			{
				// Trend Appearance Node
				XmlNode nodePlotArea = node.AppendChild ( 
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_PlotArea ) );

				// Single Tag Mode Flag
				XmlAttribute xmlAttr_SingleTagMode = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_SingleTagMode );
				// bool.ToString yields "True" or "False", and bool.TryParse in Load accepts these
				// regardless of case.
				xmlAttr_SingleTagMode.Value = SingleMode.ToString ();
				nodePlotArea.Attributes.SetNamedItem ( xmlAttr_SingleTagMode );
				
				// Background Color 
				XmlNode nodeBackgroundColor = nodePlotArea.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_BackgroundColor ) );
                // The colour goes through aaPenItem.SaveColorToXML into the new BackgroundColor
                // element, and Load passes that same element to aaPenItem.LoadColorFromXml.
                aaPenItem.SaveColorToXML(xmlDoc, nodeBackgroundColor, this.BgColor);

				// Plot Area PlotAreaBorderColor Color
				XmlNode nodeBorderColor = nodePlotArea.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_BorderColor ) );
				aaPenItem.SaveColorToXML ( xmlDoc, nodeBorderColor, this.PlotAreaBorderColor );

				// Gradient Node
				XmlNode nodeGradient = nodePlotArea.AppendChild ( 
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_Gradient ) );

				//end color in gradient.color
				XmlNode nodeEndColor = nodeGradient.AppendChild(
					xmlDoc.CreateElement(aaTrendAppearance.xmlElement_EndColor));
                aaPenItem.SaveColorToXML(xmlDoc, nodeEndColor, this.GradientColor);

				// Gradient Type
				XmlAttribute xmlAttr_GradientType = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_GradientType );
				// The int is cast straight to aaTrendGradientType. A value with no named member is
				// written as its digits, which Enum.TryParse in Load still accepts.
				aaTrendGradientType gradientType = 
					( aaTrendGradientType ) this.GradientType;
				xmlAttr_GradientType.Value = gradientType.ToString ();
				nodeGradient.Attributes.SetNamedItem ( xmlAttr_GradientType );

				// Highlighted Pen Node
				XmlNode nodeHighlightedPen = nodePlotArea.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_HighlightedPen ) );

				// Allow Highlighted Pen Flag
				XmlAttribute xmlAttr_AllowHighlightedPen = xmlDoc.CreateAttribute (
					aaTrendAppearance.xmlAttribute_AllowHighlightedPen );
				xmlAttr_AllowHighlightedPen.Value = AllowHighlightPen.ToString ();
				nodeHighlightedPen.Attributes.SetNamedItem ( xmlAttr_AllowHighlightedPen );

				// Highlighted Pen Color
				XmlNode nodeHighlightColor = nodeHighlightedPen.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_HighlightColor ) );
				aaPenItem.SaveColorToXML ( xmlDoc, nodeHighlightColor, this.HightlightColor );

				// Highlighted Pen Width
				XmlAttribute xmlAttr_HighlightWidth = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_HighlightWidth );
				xmlAttr_HighlightWidth.Value = HighlightWidth.ToString ( CultureInfo.InvariantCulture );
				nodeHighlightedPen.Attributes.SetNamedItem ( xmlAttr_HighlightWidth );

				// Grid Node
				XmlNode nodeGrid = nodePlotArea.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_Grid ) );

				// Vertical Grid Line Flag
				XmlAttribute xmlAttr_ShowVerticalGrid = xmlDoc.CreateAttribute (
					aaTrendAppearance.xmlAttribute_ShowVerticalGrid );
				xmlAttr_ShowVerticalGrid.Value = ShowVGrid.ToString ();
				nodeGrid.Attributes.SetNamedItem ( xmlAttr_ShowVerticalGrid );

				// Horizontal Grid Line Flag
				XmlAttribute xmlAttr_ShowHorizantalGrid = xmlDoc.CreateAttribute (
					aaTrendAppearance.xmlAttribute_ShowHorizontalGrid );
				xmlAttr_ShowHorizantalGrid.Value = ShowHGrid.ToString ();
				nodeGrid.Attributes.SetNamedItem ( xmlAttr_ShowHorizantalGrid );

				// Grid Line Color, Width and Style
				SaveColorWidthStyle ( xmlDoc, nodeGrid, this.GridColor, this.GridWidth, this.GridStyle );

				// X Time Axis Node
				XmlNode nodeXTimeAxis = node.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_XTimeAxis ) );

				// Show Cursor Flag
				XmlAttribute xmlAttr_ShowCursor = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_ShowCursor );
				// XTimeAxis is appended to the input node, not to PlotArea, so it is a sibling of
				// PlotArea. Load looks for it under the same input node.
				xmlAttr_ShowCursor.Value = ShowCursor.ToString ();
				nodeXTimeAxis.Attributes.SetNamedItem ( xmlAttr_ShowCursor );

				// Values
				XmlAttribute xmlAttr_NValues = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_NoofValues );
				xmlAttr_NValues.Value = NumXValue.ToString ( CultureInfo.InvariantCulture );
				nodeXTimeAxis.Attributes.SetNamedItem ( xmlAttr_NValues );

				// Grid Lines per Values
				XmlAttribute xmlAttr_GridLPValue = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_GridLinesPerValue );
				xmlAttr_GridLPValue.Value = GridLinesX.ToString ( CultureInfo.InvariantCulture );
				nodeXTimeAxis.Attributes.SetNamedItem ( xmlAttr_GridLPValue );

				// Labels Background Color
				XmlNode nodeBackLblColor = nodeXTimeAxis.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_LabelColor ) );
				aaPenItem.SaveColorToXML ( xmlDoc, nodeBackLblColor, this.BackgroundLabelColor );

				// Cursor 1 Color, Width and Style
				XmlNode nodeC1 = nodeXTimeAxis.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_Cursor1 ) );
				// Each cursor element gets Width and Style attributes and a Color child, the same
				// layout SaveColorWidthStyle gives Grid.
				SaveColorWidthStyle ( xmlDoc, nodeC1, this.Color1, this.Width1, this.Style1 );

				// Cursor 2 Color, Width and Style
				XmlNode nodeC2 = nodeXTimeAxis.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_Cursor2 ) );
				SaveColorWidthStyle ( xmlDoc, nodeC2, this.Color2, this.Width2, this.Style2 );

				// Y Value Axis Node
				XmlNode nodeYValueAxis = node.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_YValueAxis ) );

				// Values
				XmlAttribute xmlAttr_YNValues = xmlDoc.CreateAttribute (
					aaTrendAppearance.xmlAttribute_NoofValues );
				xmlAttr_YNValues.Value = NumYValue.ToString ( CultureInfo.InvariantCulture );
				nodeYValueAxis.Attributes.SetNamedItem ( xmlAttr_YNValues );

				// Grid Lines per Values
				XmlAttribute xmlAttr_YGridLPValue = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_GridLinesPerValue );
				xmlAttr_YGridLPValue.Value = GridLinesY.ToString ( CultureInfo.InvariantCulture );
				nodeYValueAxis.Attributes.SetNamedItem ( xmlAttr_YGridLPValue );

				// Value Axis Label Enumeration
				XmlAttribute xmlAttr_YLabelEnumeration = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_ValueAxisLabel );
				// This uses the same unchecked cast as the gradient type, so an unnamed value is
				// written as its digits.
				aaValueAxisLabelEnumeration labelEnumeration = 
					( aaValueAxisLabelEnumeration ) ValueLabel;
				xmlAttr_YLabelEnumeration.Value = labelEnumeration.ToString ();
				nodeYValueAxis.Attributes.SetNamedItem ( xmlAttr_YLabelEnumeration );
			}
		}

		/// <summary>
		/// Saves the color width style
		/// </summary>
		/// <param name="document">IXPathNavigable reference</param>
		/// <param name="node">IXPathNavigable reference</param>
		/// <param name="colorNodeVal">color node value</param>
		/// <param name="width">width of colorNodeVal</param>
		/// <param name="style">style of colorNodeVal</param>
		private static void SaveColorWidthStyle(
			IXPathNavigable document, IXPathNavigable node, 
			Color colorNodeVal, int width, int style )
		{
			// Width and Style become attributes of the node passed in, while the colour goes into
			// a new Color child element. LoadColorWidthStyle expects exactly this layout.
			XmlNode nodeIn = node as XmlNode;
			XmlDocument xmlDoc = document as XmlDocument;

			if ( nodeIn != null && xmlDoc != null )
			{

				XmlNode nodeColorNode = nodeIn.AppendChild (
					xmlDoc.CreateElement ( aaTrendAppearance.xmlElement_Color ) );
				aaPenItem.SaveColorToXML ( xmlDoc, nodeColorNode, colorNodeVal );

				// Width
				XmlAttribute xmlAttr_Width = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_Width );
				xmlAttr_Width.Value = width.ToString ( CultureInfo.InvariantCulture );
				nodeIn.Attributes.SetNamedItem ( xmlAttr_Width );

				// Style
				XmlAttribute xmlAttr_Style = xmlDoc.CreateAttribute ( 
					aaTrendAppearance.xmlAttribute_Style );
				// Example: style 2 becomes "Dot" and style 0 becomes "Solid".
				xmlAttr_Style.Value = ( ( DashStyle ) style ).ToString ();
				nodeIn.Attributes.SetNamedItem ( xmlAttr_Style );
			}
		}

		/// <summary>
		/// Loads the color width style
		/// </summary>
		/// <param name="node">IXPathNavigable reference</param>
		/// <param name="colorNodeVal">color node value</param>
		/// <param name="width">width of colorNodeVal</param>
		/// <param name="style">style of colorNodeVal</param>
		private static void LoadColorWidthStyle( 
			IXPathNavigable node, ref Color colorNodeVal, 
			ref int width, ref int style )
		{
			// Results are written straight into the caller's fields through ref. The colour
			// changes only when a Color child exists. Width falls back to 1 and style to Solid
			// when their attribute is missing or does not parse, so an element with no attributes
			// resets those two but keeps its colour.
			XmlNode nodeIn = node as XmlNode;

			if ( nodeIn != null )
			{
				XmlNode nodeColorNode = nodeIn.SelectSingleNode ( 
					aaTrendAppearance.xmlElement_Color );

				if ( nodeColorNode != null )
				{
					colorNodeVal = aaPenItem.LoadColorFromXml ( nodeColorNode );
				}

				// Width
				XmlNode nodeColorWidth = nodeIn.Attributes.GetNamedItem (
					aaTrendAppearance.xmlAttribute_Width );

				// int.TryParse assigns 0 to width when it fails, and the next line replaces that
				// with 1.
				if ( nodeColorWidth == null || !int.TryParse ( 
					nodeColorWidth.Value, out width ) )
				{
					width = 1;
				}

				// Style
				XmlNode nodeStyle = nodeIn.Attributes.GetNamedItem (
					aaTrendAppearance.xmlAttribute_Style );

				style = ( int ) DashStyle.Solid;
				DashStyle dashStyle;
				if ( nodeStyle != null && Enum.TryParse<DashStyle> ( 
					nodeStyle.Value, out dashStyle ) )
				{
					style = ( int ) dashStyle;
				}
			}
		}

		#endregion
		#region Load Trend Appearance Properties

		// LoadTrendAppearanceProperties

		/// <summary>
		/// to load the aaTrendAppearance
		/// </summary>
		/// <param name="node">IXPathNavigable</param>
		public void Load ( IXPathNavigable node )
		{
			// Everything below depends on a PlotArea child existing. Without one nothing is read,
			// including the two axis elements, and every field keeps its current value.
			XmlNode nodeIn = node as XmlNode;

			if ( nodeIn != null )
			{
				// Plot Area Node
				XmlNode nodePlotArea = nodeIn.SelectSingleNode ( 
					aaTrendAppearance.xmlElement_PlotArea );

				if ( nodePlotArea != null )
				{
					// Single Tag Mode Flag
					XmlNode nodeSingleMode = nodePlotArea.Attributes.GetNamedItem ( 
						aaTrendAppearance.xmlAttribute_SingleTagMode );

					// A missing or unparsable flag falls back to the SetDefaultValues value. Here
					// that is false; the highlighted-pen and grid flags below fall back to true
					// and the cursor flag to false.
					if ( nodeSingleMode == null || !bool.TryParse ( 
						nodeSingleMode.Value, out m_singleMode ) )
					{
						m_singleMode = false;
					}

					// Background Color
					XmlNode nodeBackgroundColor = nodePlotArea.SelectSingleNode ( 
						aaTrendAppearance.xmlElement_BackgroundColor );

					// An absent colour element leaves the current colour untouched rather than
					// restoring a default.
					if ( nodeBackgroundColor != null )
					{
						BgColor = aaPenItem.LoadColorFromXml ( nodeBackgroundColor );
					}

					XmlNode nodePlotAreaBorderColor = 
						nodePlotArea.SelectSingleNode (
							aaTrendAppearance.xmlElement_BorderColor );

					if ( nodePlotAreaBorderColor != null )
					{
						PlotAreaBorderColor = aaPenItem.LoadColorFromXml ( nodePlotAreaBorderColor );
					}

					// Gradient
					XmlNode nodeGradient = nodePlotArea.SelectSingleNode (
						aaTrendAppearance.xmlElement_Gradient );

					if(nodeGradient != null)
					{
						//end color
						XmlNode nodeEndColor = nodeGradient.SelectSingleNode (
							aaTrendAppearance.xmlElement_EndColor);
						GradientColor = aaPenItem.LoadColorFromXml(nodeEndColor);

						//gradient type
						XmlNode nodeGradientType = nodeGradient.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_GradientType);

						aaTrendGradientType gradientType;

						// A missing or unparsable GradientType keeps the current gradient type.
						// Names are matched case-sensitively, and digit strings are also accepted.
						if (nodeGradientType != null &&  Enum.TryParse<aaTrendGradientType>
							(nodeGradientType.Value, out gradientType) )
						{
							GradientType = ( int ) gradientType;
						}
					}

					// Highlighted Pen
					XmlNode nodeHighlightedPen = nodePlotArea.SelectSingleNode (
						aaTrendAppearance.xmlElement_HighlightedPen );

					if ( nodeHighlightedPen != null )
					{
						// Allow Highlighted Pen 
						XmlNode nodeHighlightedPenFlag = nodeHighlightedPen.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_AllowHighlightedPen );

						if ( nodeHighlightedPenFlag == null || !bool.TryParse (
							nodeHighlightedPenFlag.Value, 
							out this.m_allowHighlightPen ) )
						{
							this.m_allowHighlightPen = true;
						}

						// Highlight Pen Width
						XmlNode nodeHighlightedPenWidth = nodeHighlightedPen.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_HighlightWidth );

						// Falls back to 2, matching SetDefaultValues.
						if ( nodeHighlightedPenWidth == null || !int.TryParse (
							nodeHighlightedPenWidth.Value, out 
							this.m_highlightWidth ) )
						{
							this.m_highlightWidth = 2;
						}

						// Highlighted Pen Color
						XmlNode nodeHighlightedColor = nodeHighlightedPen.SelectSingleNode (
							aaTrendAppearance.xmlElement_HighlightColor );

						if ( nodeHighlightedColor != null )
						{
							HightlightColor =
								aaPenItem.LoadColorFromXml ( nodeHighlightedColor );
						}
					}

					// Grid
					XmlNode nodeGrid = nodePlotArea.SelectSingleNode (
						aaTrendAppearance.xmlElement_Grid );

					// Inside Grid the two flags are read first. The shared helper then fills grid
					// colour, width and style through ref to the fields.
					if ( nodeGrid != null )
					{
						// Show Horizontal Grid Flag
						XmlNode nodeShowHGrid = nodeGrid.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_ShowHorizontalGrid );

						if ( nodeShowHGrid == null || !bool.TryParse ( 
							nodeShowHGrid.Value, out 
							this.m_showHGrid ) )
						{
							this.m_showHGrid = true;
						}

						// Show Vertical Grid Flag
						XmlNode nodeShowVGrid = nodeGrid.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_ShowVerticalGrid );

						if ( nodeShowVGrid == null || !bool.TryParse ( 
							nodeShowVGrid.Value, out this.m_showVGrid ) )
						{
							this.m_showVGrid = true;
						}

						// Grid Color, Width and Style
						LoadColorWidthStyle ( nodeGrid, ref this.m_gridColor, 
							ref this.m_gridWidth, ref this.m_gridStyle );
					}

					// X Time Axis 
					XmlNode nodeXTimeAxis = nodeIn.SelectSingleNode ( 
						aaTrendAppearance.xmlElement_XTimeAxis );

					// XTimeAxis and YValueAxis are looked up on the input node, not inside
					// PlotArea, matching where Save appends them.
					if ( nodeXTimeAxis != null )
					{
						// Show Cursor Flag
						XmlNode nodeShowCursor = nodeXTimeAxis.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_ShowCursor );

						if ( nodeShowCursor == null || !bool.TryParse ( 
							nodeShowCursor.Value, out this.m_showCursor ) )
						{
							this.m_showCursor = false;
						}

						// Values
						XmlNode nodeNoXValues = nodeXTimeAxis.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_NoofValues );

						// Example: NumberOfValues="abc" fails to parse, TryParse leaves 0, and the
						// value is reset to 6.
						if ( nodeNoXValues == null || !int.TryParse ( 
							nodeNoXValues.Value, out this.m_numXValue ) )
						{
							this.m_numXValue = 6;
						}

						XmlNode nodeXGridLinesPerValue = nodeXTimeAxis.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_GridLinesPerValue );

						if ( nodeXGridLinesPerValue == null || !int.TryParse (
							nodeXGridLinesPerValue.Value, out 
							this.m_gridLinesX ) )
						{
							this.m_gridLinesX = 3;
						}

						// Back Ground Label Color.
						XmlNode nodeBLabelColor = nodeXTimeAxis.SelectSingleNode (
							aaTrendAppearance.xmlElement_LabelColor );

						if ( nodeBLabelColor != null )
						{
							this.BackgroundLabelColor =
								aaPenItem.LoadColorFromXml ( nodeBLabelColor );
						}

						// Cursor Color, Width and Style
						XmlNode nodeC1 = nodeXTimeAxis.SelectSingleNode (
							aaTrendAppearance.xmlElement_Cursor1 );

						// A missing Cursor1 or Cursor2 element leaves that cursor's colour, width
						// and style unchanged. One that is present but has no attributes gets
						// width 1 and Solid.
						if ( nodeC1 != null )
						{
							LoadColorWidthStyle ( nodeC1, 
								ref this.m_color1, ref this.m_width1, 
								ref this.m_style1 );
						}

						XmlNode nodeC2 = nodeXTimeAxis.SelectSingleNode (
							aaTrendAppearance.xmlElement_Cursor2 );

						if ( nodeC2 != null )
						{
							LoadColorWidthStyle ( nodeC2, ref this.m_color2, 
								ref this.m_width2, ref this.m_style2 );
						}
					}

					// Y Value Axis 
					XmlNode nodeYValueAxis = nodeIn.SelectSingleNode (
						aaTrendAppearance.xmlElement_YValueAxis );
					if ( nodeYValueAxis != null )
					{
						XmlNode nodeNoYValues = nodeYValueAxis.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_NoofValues );

						if ( nodeNoYValues == null || !int.TryParse ( 
							nodeNoYValues.Value, out 
							this.m_numYValue ) )
						{
							this.m_numYValue = 6;
						}

						XmlNode nodeYGridLinesPerValue = nodeYValueAxis.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_GridLinesPerValue );

						// Grid lines per value default to 2 on the value axis but 3 on the time
						// axis.
						if ( nodeYGridLinesPerValue == null || !int.TryParse (
							nodeYGridLinesPerValue.Value, out 
							this.m_gridLinesY ) )
						{
							this.m_gridLinesY = 2;
						}

						// Value Axis Label Enumeration
						XmlNode nodeYLabelEnumeration = nodeYValueAxis.Attributes.GetNamedItem (
							aaTrendAppearance.xmlAttribute_ValueAxisLabel );

						aaValueAxisLabelEnumeration 
							labelEnumeration;
						// A missing or unparsable ValueAxisLabel keeps the current label setting.
						if ( nodeYLabelEnumeration != null &&  Enum.TryParse<aaValueAxisLabelEnumeration>
							( nodeYLabelEnumeration.Value, out labelEnumeration ) )
						{
							this.m_valueLabel = ( int ) labelEnumeration;
						}
					}
				}
			}
		}

		#endregion
		#endregion
		#region IDisposable Members

		public void Dispose()
		{
			// Only the editor-site reference is dropped. The colours and other values stay
			// readable and savable afterwards.
			m_editorSite = null;
		}

		#endregion
	}
	#endregion
}
