/*
 * Applies the host AlarmClient's color scheme to the wrapped UltraGrid. SetGridControlColor
 * handles the whole grid or a single ColorProperties part: the window background, the cell and row
 * borders, the column headings, and then each alarm or event row through SetGroupColor and
 * SetGroupRowColor. SetNormalColor4Unack and SetFlash4Unack repaint only unacknowledged alarm rows
 * near the status bar's displayed range, using the normal unack colors or the flash colors.
 * Calling one and then the other in turn gives the flashing effect. Both of those methods walk
 * group-by rows with CollectDataRows and log any exception instead of throwing it.
 */
using System;
using System.Collections.Generic;
using ArchestrA.AlarmGrid.UI.Grid.Properties;
using System.Data;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using ArchestrA.AlarmGrid.Common.Constants;
using ArchestrA.AlarmGrid.UI.Shared.Util;
using Constants = ArchestrA.AlarmGrid.Common.Constants;

namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    /// <summary>
    /// Holds the grid taken from the AlarmClient once at construction, and reads all colors and
    /// settings from GridControl each time a method runs.
    /// </summary>
    public class ColorManager : BaseManager
    {
        /// <summary>
        /// Grid obtained from the AlarmClient in the constructor; every method in this class reads
        /// or paints it.
        /// </summary>
        private UltraGrid m_GridFENTEVEX;

        /// <summary>
        /// Private, so callers must use the constructor that supplies an AlarmClient and sets the
        /// grid field.
        /// </summary>
        private ColorManager()
        {

        }

        public ColorManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;
            // Cached once here, so the grid is not looked up again on later color updates.
            m_GridFENTEVEX = controlGrid.GetGridFENTEVEX();
        }

       /// <summary>
        /// Set color for grid
       /// </summary>
        public void SetGridControlColor(ColorProperties colorProp)
        {
            //grid - window's color 
            if ((colorProp == ColorProperties.WindowColor) || (colorProp == ColorProperties.All))
            {
                m_GridFENTEVEX.DisplayLayout.Appearance.BackColor = GridControl.WindowColor;
            }
            
            //grid - borders's color 
            if ((colorProp == ColorProperties.GridColor) || (colorProp == ColorProperties.All))
            {
                Appearance tmpAppearance;

                // The override appearances are shared by all cells and rows, so one border color
                // set here applies across the whole grid.
                tmpAppearance = (Appearance)(m_GridFENTEVEX.DisplayLayout.Override.CellAppearance);
                tmpAppearance.BorderColor = GridControl.GridColor;

                tmpAppearance = (Appearance)(m_GridFENTEVEX.DisplayLayout.Override.RowAppearance);
                tmpAppearance.BorderColor = GridControl.GridColor;
                // Under the GridColor option the row background is also reset to the window color,
                // which clears a plain background for rows that have no scheme color.
                tmpAppearance.BackColor = GridControl.WindowColor;
            }

            // With no columns in band 0, the method returns here. Window and border colors set
            // above still take effect, but headings and rows are skipped.
            int iColCount = m_GridFENTEVEX.DisplayLayout.Bands[0].Columns.Count;
            if (iColCount <= 0)
            {
                return;
            }

            //grid - headings's color 
            System.Drawing.Color headerForeColor = GridControl.HeadingColor.ForeGround;
            System.Drawing.Color headerBackColor = GridControl.HeadingColor.BackGround;

            UltraGridBand gridband = m_GridFENTEVEX.DisplayLayout.Bands[0];
            if (gridband != null)
            {
                // Every column header in band 0 gets the same heading foreground and background.
                if ((colorProp == ColorProperties.HeadingColor) || (colorProp == ColorProperties.All))
                {
                    for (int i = 0; i < iColCount; i++)
                    {
                        gridband.Columns[i].Header.Appearance.ForeColor = headerForeColor;
                        gridband.Columns[i].Header.Appearance.BackColor = headerBackColor;
                    }
                }
            }

            //grid - alarms and events's colors with the current color scheme
            int iRowCount = m_GridFENTEVEX.Rows.Count;
            // An empty grid has no rows to paint, so the method stops once the grid-level colors
            // are applied.
            if (iRowCount <= 0)
            {
                return;
            }

            //set color for group rows or data rows in Grid
            SetGroupColor(m_GridFENTEVEX.Rows, colorProp, iRowCount);
        }

        /// <summary>
        /// Set color for each group in Grid
        /// setup for <alarmClass,AlarmState,priority,Window background color>
        /// </summary>
        private void SetGroupColor(RowsCollection gridrowlist, ColorProperties colorProp, int rowCount)
        {
            AlarmClient controlGrid = this.GridControl;
            AlarmColor alarmcolor = controlGrid.AlarmColor;
            EventColor eventcolor = controlGrid.EventColor;
            // Taken once per call and passed down, so SetGroupRowColor can skip any background
            // that matches the control's BackColor.
            int windowColorARGB = GridControl.BackColor.ToArgb();

            foreach (UltraGridRow gridrow in gridrowlist)//alarm or event or group row
            {
                // Group-by rows hold their child rows in their own collection, so recursion
                // reaches data rows at any grouping depth.
                if (gridrow.GetType()==typeof(UltraGridGroupByRow))
                {
                    SetGroupColor( ((UltraGridGroupByRow)gridrow).Rows, colorProp, rowCount);
                }
                else if (gridrow.IsDataRow) //alarm or event row
                {
                    SetGroupRowColor(gridrow,colorProp,eventcolor,alarmcolor,windowColorARGB);

                }
            }


        }

        /// <summary>
        /// Set color for group row in Grid
        /// </summary>
        private void SetGroupRowColor(UltraGridRow gridrow, ColorProperties colorProp, EventColor eventColor, AlarmColor alarmColor, int windowColorARGB)
        {
            // Rows whose ListObject is not a DataRowView would fail this cast. A null list object
            // ends the method with the row untouched.
            DataRowView dr = (DataRowView)gridrow.ListObject;
            if (dr == null)
                return;
            //set color for event class
            if ((colorProp == ColorProperties.EventColor) || (colorProp == ColorProperties.All))
            {
                if (dr["ClassBak"] != null)
                {
                    // The ClassBak value is matched to the Event class name without regard to case
                    // or surrounding spaces. An event row takes the event colors and returns at
                    // once, so alarm coloring never overrides it.
                    if (string.Compare(dr["ClassBak"].ToString().Trim(), AlarmClass.Event.ToString(), true) == 0)
                    {
                        gridrow.Appearance.BackColor = eventColor.BackGround;
                        gridrow.Appearance.ForeColor = eventColor.ForeGround;
                        return;
                    }
                }
            }

            //set color for alarm class
            if ((colorProp == ColorProperties.AlarmColor) || (colorProp == ColorProperties.All))
            {
                if (dr["StateBak"] != null)
                {
                    //ack_rtn or unack_rtn color
                    string state = dr["StateBak"].ToString().Trim();
                    // The starting point is the row's current colors. A state that matches no case
                    // below keeps them, and they are simply assigned back.
                    System.Drawing.Color crntBackGroundColor = gridrow.Appearance.BackColor;
                    System.Drawing.Color crntForeGroundColor = gridrow.Appearance.ForeColor;
                    switch (state)
                    {
                        //colors for RTN alarms
                        case "ACK_RTN":
                            crntBackGroundColor = alarmColor.Ack.RTN.BackGround;
                            crntForeGroundColor = alarmColor.Ack.RTN.ForeGround;
                            break;
                        case "UNACK_RTN":
                            crntBackGroundColor = alarmColor.Unack.RTN.BackGround;
                            crntForeGroundColor = alarmColor.Unack.RTN.ForeGround;
                            break;

                        //colors for Ack alarms and Unack alarms
                        case "ACK_ALM"://ack or ack_alm is ack_state for ALMMGR
                        case "ACK"://ack or ack_alm is ack_state for ALMMGR
                            {
                                // The first index from 1 whose inclusive range
                                // FromPri[i]..ToPri[i] contains the priority wins. For example,
                                // with ranges 1..100 at index 1 and 101..500 at index 2, priority
                                // 250 takes the colors at index 2. If no range matches, the
                                // current colors stay.
                                int pri = Convert.ToInt32(dr["Priority"]);
                                for (int i = 1; i < alarmColor.Ack.FromPri.Length; i++)
                                {
                                    if ((pri >= alarmColor.Ack.FromPri[i]) && (pri <= alarmColor.Ack.ToPri[i]))
                                    {
                                        crntBackGroundColor = alarmColor.Ack.BackGround[i];
                                        crntForeGroundColor = alarmColor.Ack.ForeGround[i];
                                        break;
                                    }
                                }
                                break;
                            }
                        case "UNACK_ALM"://unack or unack_alm is unack_state for ALMMGR
                        case "UNACK"://unack or unack_alm is unack_state for ALMMGR
                            {
                                int pri = Convert.ToInt32(dr["Priority"]);
                                // The Ack priority ranges choose the slot, but the colors come
                                // from the Unack arrays at that same index.
                                for (int i = 1; i < alarmColor.Ack.FromPri.Length; i++)
                                {
                                    if ((pri >= alarmColor.Ack.FromPri[i]) && (pri <= alarmColor.Ack.ToPri[i]))
                                    {
                                        crntBackGroundColor = alarmColor.Unack.BackGround[i];
                                        crntForeGroundColor = alarmColor.Unack.ForeGround[i];
                                        break;
                                    }
                                }
                                break;
                            }
                        case "SHELVE_UNACK":
                        case "SHELVE_ACK":
                        case "SHELVE_UNACK_RTN":
                        case "SHELVE_ACK_RTN":
                            {
                                // All four shelved states share one shelve color pair, whatever
                                // their priority or ack state.
                                crntBackGroundColor = GridControl.ShelveColor.BackGround;
                                crntForeGroundColor = GridControl.ShelveColor.ForeGround;
                                break;
                            }
                    }
                    // A background equal to the control's BackColor is not assigned, so the row
                    // keeps its earlier background. The foreground is always written.
                    if (windowColorARGB != crntBackGroundColor.ToArgb())
                        gridrow.Appearance.BackColor = crntBackGroundColor;
                    gridrow.Appearance.ForeColor = crntForeGroundColor;
                }
            }


        }

        /// <summary>
        /// Collect data rows in display order, descending into group-by rows
        /// </summary>
        private static void CollectDataRows(RowsCollection rows, List<UltraGridRow> dataRows)
        {
            // Rows are added in collection order, and that order is the position that the
            // status-bar range is compared against.
            foreach (UltraGridRow gridrow in rows)
            {
                if (gridrow is UltraGridGroupByRow)
                    CollectDataRows(((UltraGridGroupByRow)gridrow).Rows, dataRows);
                else if (gridrow.IsDataRow)
                    dataRows.Add(gridrow);
            }
        }

        /// <summary>
        /// Set color for unackonwledged alarm
        /// the invisible alarm or event has set by filter
        /// </summary>
        public void SetNormalColor4Unack()
        {
            try
            {
                int stateIndex = 0;
                int priorityIndex = 0;

                // With no layout, no bands, or no columns, there is nothing to index, so the
                // method returns without repainting.
                if (m_GridFENTEVEX.DisplayLayout == null ||
                    m_GridFENTEVEX.DisplayLayout.Bands == null ||
                    m_GridFENTEVEX.DisplayLayout.Bands.Count <= 0 ||
                    m_GridFENTEVEX.DisplayLayout.Bands[0].Columns == null)
                {
                    return;
                }

                List<UltraGridRow> dataRows = new List<UltraGridRow>();
                CollectDataRows(m_GridFENTEVEX.Rows, dataRows);
                int rowCount = dataRows.Count;
                int columnCount = m_GridFENTEVEX.DisplayLayout.Bands[0].Columns.Count;

                // Column positions are found by case-insensitive key. If a key is missing, its
                // index stays 0, so column 0 is read in its place.
                for (int i = 0; i < columnCount; i++)
                {
                    string key = m_GridFENTEVEX.DisplayLayout.Bands[0].Columns[i].Key.ToLower();
                    if (key.Equals("StateBak".ToLower()))
                    {
                        stateIndex = i;
                    }
                    if (key.Equals("Priority".ToLower()))
                    {
                        priorityIndex = i; 
                    }
                }

                try
                {
                    // The row's cell text must equal one of these two state names exactly. The
                    // comparison is case-sensitive and does no trimming.
                    string state_ack = Constants.AlarmState.UNACK_ALM.ToString();
                    string state_unack = Constants.AlarmState.UNACK.ToString();
                    Acknowledge alarmColor_ack = GridControl.AlarmColor.Ack;
                    Unacknowledge alarmColor_unack = GridControl.AlarmColor.Unack;

                    //get visible range
                    int pos_start = 0, pos_end = 50;
                    AlarmStatusBar barStatus = this.GridControl.GetStatusBar();
                    if (barStatus != null)
                    {
                        if (barStatus.DisplayItemFrom != barStatus.DisplayItemTo)
                        {
                            int diff = barStatus.DisplayItemTo - barStatus.DisplayItemFrom;
                            pos_start = barStatus.DisplayItemFrom - diff;
                            pos_end = barStatus.DisplayItemTo + diff;
                        }
                    }

                    // Painting is suspended while many rows change. The finally block makes sure
                    // EndUpdate runs even when parsing a priority throws.
                    m_GridFENTEVEX.BeginUpdate();

                    for (int i = 0; i < rowCount; i++)
                    {
                        if (i >= pos_start && i <= pos_end)
                        {
                            UltraGridRow row = dataRows[i];
                            string state = row.Cells[stateIndex].Text;
                            if (state.Equals(state_ack) || state.Equals(state_unack))
                            {
                                // int.Parse throws on non-numeric priority text. The outer catch
                                // logs it, and rows after the failing one stay unpainted for this
                                // call.
                                int pri = int.Parse(row.Cells[priorityIndex].Text);
                                for (int j = 1; j < alarmColor_ack.FromPri.Length; j++)
                                {
                                    if ((pri >= alarmColor_ack.FromPri[j])
                                        && (pri <= alarmColor_ack.ToPri[j]))
                                    {
                                        // These are the normal unack colors, so SetFlash4Unack's
                                        // flash colors are replaced here, at the slot matched by
                                        // the Ack priority ranges.
                                        row.Appearance.BackColor = alarmColor_unack.BackGround[j];
                                        row.Appearance.ForeColor = alarmColor_unack.ForeGround[j];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
                finally
                {
                    m_GridFENTEVEX.EndUpdate();
                }
            }
            catch (Exception e)
            {
                // The error is only traced, so a color failure never reaches the caller or stops
                // the grid.
                MessageUtil.LogTraceMessage("Set SetNormalColor4Unack error, the reason is: " + e.Message);
            }
        }

        /// <summary>
        /// Set flash for unackonwledged alarm
        /// the invisible alarm or event has set by filter
        /// </summary>
        public void SetFlash4Unack()
        {
            try
            {
                // When flashing is turned off, nothing is repainted and the rows keep whatever
                // colors they already have.
                if (!GridControl.FlashUnAckAlarms)
                {
                    return;
                }

                int stateIndex = 0;
                int priorityIndex = 0;

                if (m_GridFENTEVEX.DisplayLayout == null ||
                    m_GridFENTEVEX.DisplayLayout.Bands == null ||
                    m_GridFENTEVEX.DisplayLayout.Bands.Count <= 0 ||
                    m_GridFENTEVEX.DisplayLayout.Bands[0].Columns == null)
                {
                    return;
                }

                int columnCount = m_GridFENTEVEX.DisplayLayout.Bands[0].Columns.Count;
                List<UltraGridRow> dataRows = new List<UltraGridRow>();
                CollectDataRows(m_GridFENTEVEX.Rows, dataRows);
                int rowCount = dataRows.Count;

                for (int i = 0; i < columnCount; i++)
                {
                    string key = m_GridFENTEVEX.DisplayLayout.Bands[0].Columns[i].Key.ToLower();
                    if (key.Equals("StateBak".ToLower()))
                    {
                        stateIndex = i;
                    }
                    if (key.Equals("Priority".ToLower()))
                    {
                        priorityIndex = i;
                    }
                }

                try
                {
                    string state_ack = Constants.AlarmState.UNACK_ALM.ToString();
                    string state_unack = Constants.AlarmState.UNACK.ToString();
                    Acknowledge alarmColor_ack = GridControl.AlarmColor.Ack;
                    // Flash colors are read per priority slot, at the same index that
                    // SetNormalColor4Unack uses for its unack colors.
                    Flash alarmColor_flash = GridControl.AlarmColor.Flash;

                    //get visible range
                    int pos_start = 0, pos_end =50;
                    AlarmStatusBar barStatus = this.GridControl.GetStatusBar();
                    if (barStatus != null)
                    {
                        if (barStatus.DisplayItemFrom != barStatus.DisplayItemTo)
                        {
                            int diff = barStatus.DisplayItemTo - barStatus.DisplayItemFrom;
                            pos_start = barStatus.DisplayItemFrom - diff;
                            pos_end = barStatus.DisplayItemTo + diff;
                        }
                    }

                    m_GridFENTEVEX.BeginUpdate();

                    for (int i = 0; i < rowCount; i++)
                    {
                        if (i >= pos_start && i <= pos_end)
                        {
                            UltraGridRow row = dataRows[i];
                            string state = row.Cells[stateIndex].Text;
                            if (state.Equals(state_ack) || state.Equals(state_unack))
                            {
                                int pri = int.Parse(row.Cells[priorityIndex].Text);
                                for (int j = 1; j < alarmColor_ack.FromPri.Length; j++)
                                {
                                    if ((pri >= alarmColor_ack.FromPri[j])
                                        && (pri <= alarmColor_ack.ToPri[j]))
                                    {
                                        // A matching row takes the flash colors. The normal unack
                                        // colors return only when SetNormalColor4Unack runs again.
                                        row.Appearance.BackColor = alarmColor_flash.BackGround[j];
                                        row.Appearance.ForeColor = alarmColor_flash.ForeGround[j];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
                finally
                {
                    m_GridFENTEVEX.EndUpdate();
                }
            }
            catch (Exception e)
            {

                // As in SetNormalColor4Unack, the exception is logged and not rethrown. EndUpdate
                // has already run in the inner finally block.
                MessageUtil.LogTraceMessage("Set SetFlash4Unack error, the reason is: " + e.Message);
            }
        }
    }
}
