/*
 * Exposes the plot area settings of the trend chart as script-facing properties: colors, gradient,
 * grid, pen highlighting and single tag mode. Every getter re-reads the live value from the chart
 * control and caches it in the matching field, so the fields are never the source of truth. Every
 * setter stores the value, writes it into the shared trend appearance data and the chart control,
 * then refreshes the chart. IBaseProperty.InitializeData must run before any setter, because it
 * fetches the appearance object the setters write to; until then m_trendAppearance is null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ArchestrA.HistClient.UI.RTTrendProperties
{
    /// <summary>
    /// Exposes the properties and behavior of the PlotArea object that occupies the
    /// center region of the trend control. The trend pens are plotted in this region.
    /// </summary>
    public class PlotAreaProperty : BaseProperty, IBaseProperty, IDisposable, ICloneable
    {
        //Member Variables
        private Color                  m_backgroundColor;
        /// <summary>
        /// Cached copies of the chart control's settings; each getter overwrites its field from the
        /// control before returning it.
        /// </summary>
        private Color                  m_borderColor;
        private Color                  m_gradientEndColor;
        /// <summary>
        /// Gradient type held as the integer value of aaTrendGradientType, the form scripts use.
        /// </summary>
        private int                    m_gradientType;
        private Color                  m_gridColor;
        private bool                   m_gridHorizontal;
        /// <summary>
        /// Grid style held as the script integer from
        /// aaTrendAppearanceEditorPage.GetForScriptIntFromDashStyle, not as a DashStyle.
        /// </summary>
        private int                    m_gridStyle;
        private bool                   m_gridVertical;
        private int                    m_gridWidth;
        private bool                   m_highlightCurrentPen;
        private Color                  m_penHighlightColor;
        private int                    m_penHighlightWidth;
        private bool                   m_singleTagMode;

        /// <summary>
        /// Appearance data taken from the TrendClient in InitializeData; setters write each change
        /// into it as well as into the chart control.
        /// </summary>
        private aaTrendAppearance      m_trendAppearance;        

        //Constructors
        public PlotAreaProperty(TrendClient control)
        {
            // These values are only defaults; InitializeData overwrites all of them from the chart
            // control.
            m_rttcontrol = control;
            m_chartControl = control.ChartControl;
            m_backgroundColor = Color.White;
            m_borderColor = Color.Black;
            m_gradientEndColor = Color.White;
            m_gradientType = 0;
            m_gridColor = Color.Gray;
            m_gridHorizontal = true;
            m_gridStyle = 0;
            m_gridVertical = true;
            m_gridWidth = 1;
            m_highlightCurrentPen = false;
            m_penHighlightColor = Color.Yellow;
            m_penHighlightWidth = 2; 
            m_singleTagMode = false;
        }
        //Interface to intialize values
        void IBaseProperty.InitializeData()
        {
            // Assigned first because every setter writes through this reference.
            m_trendAppearance = m_rttcontrol.TrendAppearanceData;
            m_backgroundColor = m_chartControl.PlotColor;
            m_borderColor = m_chartControl.BorderColor;
            m_gradientEndColor = m_chartControl.PlotGradientEndColor;
            // Converting the enum through IConvertible yields its underlying integer.
            m_gradientType = Convert.ToInt32(m_chartControl.PlotGradient,
                                                m_rttcontrol.Provider);
            m_gridColor = m_chartControl.GridColor;
            m_gridHorizontal = m_chartControl.GridHorizontal;
            m_gridStyle = aaTrendAppearanceEditorPage.GetForScriptIntFromDashStyle(
                                                        m_chartControl.GridStyle);
            m_gridVertical = m_chartControl.GridVertical;
            m_gridWidth = m_chartControl.GridWidth;
            m_highlightCurrentPen = m_chartControl.HighlightCurrentTag;
            m_penHighlightColor = m_chartControl.HighlightColor;
            m_penHighlightWidth = m_chartControl.HighlightPenWidth;
            m_singleTagMode = m_chartControl.SingleTagMode;
        }//void InitializeValues

        //Public Properties
        /// <summary>
        /// The Background Color of the trend plot area.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                // Reading the control first means changes made directly on the chart are reported
                // here too.
                m_backgroundColor = m_chartControl.PlotColor;
                return m_backgroundColor;
            }
            set
            {
                m_backgroundColor = value;
                // Chained assignment sets the appearance data first, then gives the chart control
                // the same value; Refresh redraws with it. The other simple setters follow this
                // pattern.
                m_chartControl.PlotColor = m_trendAppearance.BgColor = m_backgroundColor;
                m_chartControl.Refresh();
            }
        }//BackgroundColor

        /// <summary>
        /// The border color of the trend plot area. 
        /// </summary>
        public Color BorderColor
        {
            get
            {
                m_borderColor = m_chartControl.BorderColor;
                return m_borderColor;
            }
            set
            {
                m_borderColor = value;
                m_chartControl.BorderColor = m_trendAppearance.PlotAreaBorderColor = m_borderColor;
                m_chartControl.Refresh();
            }
        }//BorderColor
        
        /// <summary>
        /// The color used to render the end of gradient plot area. 
        /// </summary>
        public Color GradientEndColor
        {
            get
            {
                m_gradientEndColor = m_chartControl.PlotGradientEndColor;
                return m_gradientEndColor;
            }
            set
            {
                m_gradientEndColor = value;
                m_chartControl.PlotGradientEndColor = m_trendAppearance.GradientColor = 
                                                                        m_gradientEndColor;
                m_chartControl.Refresh();
            }
        }//GradientEndColor

        /// <summary>
        /// Specifies how the plot area gradient is rendered.
        /// </summary>
        public int GradientType
        {
            get
            {
                m_gradientType = Convert.ToInt32(m_chartControl.PlotGradient,
                                                    m_rttcontrol.Provider);
                return m_gradientType;
            }
            set
            {
                // Only the eight aaTrendGradientType members are accepted, each compared by its
                // integer value.
                if(value ==
                    Convert.ToInt32(aaTrendGradientType.GradientTypeHorizontalCenter, 
                                    m_rttcontrol.Provider) ||
                   value == 
                    Convert.ToInt32(aaTrendGradientType.GradientTypeVerticalCenter, 
                                    m_rttcontrol.Provider) ||
                   value ==
                    Convert.ToInt32(aaTrendGradientType.GradientTypeBackwardDiagonal, 
                                    m_rttcontrol.Provider) ||
                   value ==
                    Convert.ToInt32(aaTrendGradientType.GradientTypeForwardDiagonal, 
                                    m_rttcontrol.Provider) ||
                   value ==
                    Convert.ToInt32(aaTrendGradientType.GradientTypeLeftRight, 
                                    m_rttcontrol.Provider) ||
                   value ==
                    Convert.ToInt32(aaTrendGradientType.GradientTypeRightLeft, 
                                    m_rttcontrol.Provider) ||
                   value ==
                    Convert.ToInt32(aaTrendGradientType.GradientTypeTopBottom, 
                                    m_rttcontrol.Provider) ||
                   value ==
                    Convert.ToInt32(aaTrendGradientType.GradientTypeBottomTop, 
                                    m_rttcontrol.Provider))
                {
                    m_gradientType = value;
                    // The integer is mapped back to the chart's gradient enum by
                    // GetTrendGradientType, while the appearance data keeps the integer.
                    m_chartControl.PlotGradient = aaTrendAppearanceEditorPage.GetTrendGradientType(
                                                                                m_gradientType);
                    m_trendAppearance.GradientType = m_gradientType;
                    m_chartControl.Refresh();
                }
                else
                {
                    // Invalid input changes nothing. The message shows the rejected value, the
                    // property name and the accepted integers joined by commas.
                    String validValues =
                            Convert.ToInt32(aaTrendGradientType.GradientTypeHorizontalCenter, 
                                            m_rttcontrol.Provider).ToString() + ", " +
                            Convert.ToInt32(aaTrendGradientType.GradientTypeVerticalCenter, 
                                            m_rttcontrol.Provider).ToString() + ", " +
                            Convert.ToInt32(aaTrendGradientType.GradientTypeBackwardDiagonal, 
                                            m_rttcontrol.Provider).ToString() + ", " +
                            Convert.ToInt32(aaTrendGradientType.GradientTypeForwardDiagonal, 
                                            m_rttcontrol.Provider).ToString() + ", " +
                            Convert.ToInt32(aaTrendGradientType.GradientTypeLeftRight, 
                                            m_rttcontrol.Provider).ToString() + ", " +
                            Convert.ToInt32(aaTrendGradientType.GradientTypeRightLeft, 
                                            m_rttcontrol.Provider).ToString() + ", " +
                            Convert.ToInt32(aaTrendGradientType.GradientTypeTopBottom, 
                                            m_rttcontrol.Provider).ToString() + ", " +
                            Convert.ToInt32(aaTrendGradientType.GradientTypeBottomTop, 
                                            m_rttcontrol.Provider).ToString();
                    TrendClient.LogAndShowInfoMessage(String.Format(Resources.InvalidValueForProperty_Msg,
                                            value, "PlotArea.GradientType", 
                                            validValues));
                }

            }
        }//GradientType

        /// <summary>
        /// Color of the area grid. Area grid divides the trend plot 
        /// into several rectangular areas. 
        /// </summary>
        public Color GridColor
        {
            get
            {
                m_gridColor = m_chartControl.GridColor;
                return m_gridColor;
            }
            set
            {
                m_gridColor = value;
                m_chartControl.GridColor = m_trendAppearance.GridColor = m_gridColor;
                m_chartControl.Refresh();
            }
        }//GridColor

        /// <summary>
        /// Specifies whether to show horizontal area grid or not
        /// </summary>
        public bool GridHorizontal
        {
            get
            {
                m_gridHorizontal = m_chartControl.GridHorizontal;
                return m_gridHorizontal;
            }
            set
            {
                m_gridHorizontal = value;
                // The appearance data mirrors this flag as ShowHGrid, just as GridVertical maps to
                // ShowVGrid.
                m_chartControl.GridHorizontal = m_trendAppearance.ShowHGrid = m_gridHorizontal;
                m_chartControl.Refresh();
            }
        }//GridHorizontal

        /// <summary>
        /// Specifies the style of the area grid.     
        /// </summary>
        public int GridStyle
        {
            get
            {
                m_gridStyle = aaTrendAppearanceEditorPage.GetForScriptIntFromDashStyle(
                                m_chartControl.GridStyle);
                return m_gridStyle;
            }
            set
            {
                // Accepts only Solid, Dash, Dot, DashDot and DashDotDot, compared as integers; any
                // other DashStyle value, such as Custom, is rejected.
                if(value == Convert.ToInt32(DashStyle.Solid) ||
                   value == Convert.ToInt32(DashStyle.Dash) ||
                   value == Convert.ToInt32(DashStyle.Dot) ||
                   value == Convert.ToInt32(DashStyle.DashDot) ||
                   value == Convert.ToInt32(DashStyle.DashDotDot))
                {
                    m_gridStyle = value;
                    // Converted to a DashStyle by GetForScriptDashStyleFromInt for the chart,
                    // while the appearance data stores the integer.
                    m_chartControl.GridStyle = aaTrendAppearanceEditorPage.GetForScriptDashStyleFromInt(
                                                                                        m_gridStyle);
                    m_trendAppearance.GridStyle = m_gridStyle;
                    m_chartControl.Refresh();
                }
                else
                {
                    // A rejected value leaves the grid style unchanged and is reported together
                    // with the list of accepted integers.
                    String validValues = Convert.ToInt32(DashStyle.Solid).ToString() + ", " +
                                         Convert.ToInt32(DashStyle.Dash).ToString() + ", " +
                                         Convert.ToInt32(DashStyle.Dot).ToString() + ", " +
                                         Convert.ToInt32(DashStyle.DashDot).ToString() + ", " +
                                         Convert.ToInt32(DashStyle.DashDotDot).ToString();
                    TrendClient.LogAndShowInfoMessage(String.Format(Resources.InvalidValueForProperty_Msg,
                                             value, "PlotArea.GridStyle", validValues));
                   
                }
            }
        }//GridStyle

        /// <summary>
        /// Specifies whether to show vertical area grid or not
        /// </summary>
        public bool GridVertical
        {
            get
            {
                m_gridVertical = m_chartControl.GridVertical;
                return m_gridVertical;
            }
            set
            {
                m_gridVertical = value;
                m_chartControl.GridVertical = m_trendAppearance.ShowVGrid = m_gridVertical;
                m_chartControl.Refresh();
            }
        }//GridVertical
        
        /// <summary>
        /// Specifies the width of the area grid lines. Value is between 1 and 10.
        /// </summary>
        public int GridWidth
        {
            get
            {
                m_gridWidth = m_chartControl.GridWidth;
                return m_gridWidth;
            }
            set
            {
                // The chart and the appearance data receive what TrendClient.GetValuesInRage
                // returns for the range 1 to 10, not the raw input.
                m_gridWidth = TrendClient.GetValuesInRage("PlotArea.GridWidth", 1, 10, value);
                m_chartControl.GridWidth = m_trendAppearance.GridWidth = m_gridWidth;
                m_chartControl.Refresh();
            }
        }//GridWidth

        /// <summary>
        /// Specifies whether to highlight the current pen/trend line
        /// on run time
        /// </summary>
        public bool HighlightCurrentPen
        {
            get
            {
                m_highlightCurrentPen = m_chartControl.HighlightCurrentTag;
                return m_highlightCurrentPen;
            }
            set
            {
                // Unlike the other setters, this one writes only to the chart control, not to
                // m_trendAppearance.
                m_highlightCurrentPen = value;
                m_chartControl.HighlightCurrentTag = m_highlightCurrentPen;
                m_chartControl.Refresh();

            }
        }//HighlightCurrentPen

        /// <summary>
        /// Color of the the current pen/trend against the
        /// other pens shown in trend. 
        /// This property is in effect only if HighlightCurrentPen
        /// is set to true.
        /// </summary>
        public Color PenHighlightColor
        {
            get
            {
                m_penHighlightColor = m_chartControl.HighlightColor;
                return m_penHighlightColor;
            }
            set
            {
                m_penHighlightColor = value;
                m_chartControl.HighlightColor = m_trendAppearance.HightlightColor = m_penHighlightColor;
                m_chartControl.Refresh();
            }
        }//PenHighlightColor

        /// <summary>
        /// Specifies the weight of the current pen/trend against 
        /// other pens shown on the trend. 
        /// This property is in effect only if HighlightCurrentPen
        /// is set to true.
        /// Value is between 1 and 5.
        /// </summary>
        public int PenHighlightWidth
        {
            get
            {
                m_penHighlightWidth = m_chartControl.HighlightPenWidth;
                return m_penHighlightWidth;
            }
            set
            {
                // Range 1 to 5, checked by TrendClient.GetValuesInRage; the returned value, not
                // the raw input, is applied and stored as HighlightWidth.
                m_penHighlightWidth = TrendClient.GetValuesInRage("PlotArea.PenHighlightWidth", 1, 5, value);
                m_chartControl.HighlightPenWidth = m_trendAppearance.HighlightWidth = m_penHighlightWidth;
                m_chartControl.Refresh();
            }
        }//PenHighlightWidth

        /// <summary>
        /// Specifies whether to show the trend with single mode or not
        /// </summary>
        public bool SingleTagMode
        {
            get
            {
                m_singleTagMode = m_chartControl.SingleTagMode;
                return m_singleTagMode;
            }
            set
            {
                m_singleTagMode = value;
                // Stored in the appearance data as SingleMode.
                m_chartControl.SingleTagMode = m_trendAppearance.SingleMode = m_singleTagMode;
                m_chartControl.Refresh();
            }
        }//SingleTagMode

        //Public Methods
        public void Dispose()
        {
        }//Dispose

        public object Clone()
        {
            // Returns a new instance bound to the same control, with constructor defaults. No
            // field values are copied, and InitializeData has not run on it, so its
            // m_trendAppearance is null until that call.
            return new PlotAreaProperty(m_rttcontrol);
        }//Clone
    }//class PlotAreaProperty
}//namespace 
