/*
 * Exposes the trend's time axis as script-facing properties: label color, number of labels, grid
 * lines per label, cursor visibility and the two cursors. Getters re-read the chart control and
 * cache the value. Setters write to both the shared appearance data and the chart control, then
 * refresh. InitializeData fetches the appearance data and also initializes both cursor objects, so
 * it must run before any setter.
 */
using System;
using System.Drawing;

using ArchestrA.AlarmGrid.Common;

namespace ArchestrA.HistClient.UI.RTTrendProperties
{
    /// <summary>
    /// The user controllable properties of the TimeAxis associated with a Trend
    /// </summary>
    public class TimeAxisProperty : BaseProperty, IBaseProperty, IDisposable, ICloneable
    {
        //Member Variables
        private Color               m_labelColor;
        /// <summary>
        /// Two cursors, created once with numbers 1 and 2 and kept for the lifetime of this object.
        /// </summary>
        private CursorProperty      m_cursor1;
        private CursorProperty      m_cursor2;
        private int                 m_numGridPerValue;
        private int                 m_numValues;
        private bool                m_showCursors;
        
        private aaTrendAppearance   m_trendAppearance;

        //Constructors
        public TimeAxisProperty(TrendClient control)
        {
            m_rttcontrol = control;
            m_chartControl = control.ChartControl;
            m_labelColor = Color.Black;
            m_cursor1 = new CursorProperty(control, 1);
            m_cursor2 = new CursorProperty(control, 2);
            // Defaults only; InitializeData replaces them from the chart control.
            m_numGridPerValue = 3;  
            m_numValues = 6;        
            m_showCursors = false;
        }//TimeAxisProperty

        //Interface to intialize values
        void IBaseProperty.InitializeData()
        {
            m_trendAppearance = m_rttcontrol.TrendAppearanceData;
            m_labelColor = m_chartControl.TimeAxisLabelColor;
            m_numGridPerValue = m_chartControl.NumTimeAxisGridPerValue;
            m_numValues = m_chartControl.NumTimeAxisValues;
            m_showCursors = m_chartControl.ShowTimeAxisCursors;

            ((IBaseProperty)m_cursor1).InitializeData();
            ((IBaseProperty)m_cursor2).InitializeData();

        }//InitializeData

        //Public Properties
        /// <summary>
        /// Specifies the Label color to be used for time axis.
        /// </summary>
        public Color LabelColor
        {
            get
            {
                m_labelColor = m_chartControl.TimeAxisLabelColor;
                return m_labelColor;
            }
            set
            {
                m_labelColor = value;
                m_chartControl.TimeAxisLabelColor = m_trendAppearance.BackgroundLabelColor = m_labelColor;
                m_chartControl.Refresh();
            }
        }//LabelColor

        /// <summary>
        /// Property to control the first cursor of the trending control.
        /// </summary>
        public CursorProperty Cursor1
        {
            get
            {
                // Returns the same CursorProperty instance every time; unlike the scalar getters,
                // nothing is re-read from the chart here.
                return m_cursor1;
            }
            set
            {
                // Copies the given cursor's values into the existing instance through SetValues
                // instead of replacing the reference, so references already returned by the getter
                // stay current.
                m_cursor1.SetValues(value);
                m_chartControl.Refresh();
            }
        }//Cursor1
        
        /// <summary>
        /// Property to control the second cursor of the trending control.
        /// </summary>
        public CursorProperty Cursor2
        {
            get
            {
                return m_cursor2;
            }
            set
            {
                m_cursor2.SetValues(value);
                m_chartControl.Refresh();
            }
        }//Cursor2    

        /// <summary>
        /// Property to control the number of grids per value displayed in the time axis.
        /// Value is between 1 and 20.
        /// </summary>
        public int NumGridPerValue
        {
            get
            {
                m_numGridPerValue = m_chartControl.NumTimeAxisGridPerValue;
                return m_numGridPerValue;
            }
            set
            {
                // Range 1 to 20, checked by TrendClient.GetValuesInRage; the returned value is
                // applied and stored in the appearance data as GridLinesX.
                m_numGridPerValue = TrendClient.GetValuesInRage("TimeAxis.NumGridPerValue", 1, 20, value);
                m_chartControl.NumTimeAxisGridPerValue = m_trendAppearance.GridLinesX = m_numGridPerValue;
                m_chartControl.Refresh();
            }
        }//NumGridPerValue 

        /// <summary>
        /// Property to control the number of values displayed in the time axis.
        /// Value is between 2 and 15.
        /// </summary>
        public int NumValues
        {
            get
            {
                m_numValues = m_chartControl.NumTimeAxisValues;
                return m_numValues;
            }
            set
            {
                // Range 2 to 15, checked the same way; stored in the appearance data as NumXValue.
                m_numValues = TrendClient.GetValuesInRage("TimeAxis.NumValues", 2, 15, value);
                m_chartControl.NumTimeAxisValues = m_trendAppearance.NumXValue = m_numValues;
                m_chartControl.Refresh();
            }
        }//NumValues

        /// <summary>
        /// Property to specify whether to show the time axis cursors or not
        /// </summary>
        public bool ShowCursors
        {
            get
            {
                m_showCursors = m_chartControl.ShowTimeAxisCursors;
                return m_showCursors;
            }
            set
            {
                m_showCursors = value;
                // Stored in the appearance data as ShowCursor.
                m_chartControl.ShowTimeAxisCursors = m_trendAppearance.ShowCursor = m_showCursors;
                m_chartControl.Refresh();
            }
        }//ShowCursors

        //Public Methods
        public void Dispose()
        {
        }//Dispose

        public object Clone()
        {
            // The copy shares the same appearance data object and copies the plain fields. Its
            // cursors are new ones from the constructor rather than copies of m_cursor1 and
            // m_cursor2, and they have not been initialized.
            TimeAxisProperty clone = new TimeAxisProperty(m_rttcontrol);
            clone.m_trendAppearance = m_trendAppearance;
            clone.m_labelColor = m_labelColor;
            clone.m_numGridPerValue = m_numGridPerValue;
            clone.m_numValues = m_numValues;
            clone.m_showCursors = m_showCursors;
            return clone;
        }//Clone
    }//class TimeAxisProperty
}//namespace ArchestrA.HistClient.UI.RTTrendProperties
