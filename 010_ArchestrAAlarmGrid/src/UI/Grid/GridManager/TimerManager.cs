/*
 * Runs two tick-counting timers, unacknowledged-alarm flashing and auto-resume, from one shared
 * WinForms timer that ticks once a second. Each start method resets its timer's count and sets its
 * interval in ticks. On every tick an enabled timer counts up and acts when the count equals its
 * interval. Flashing toggles the grid's colors and repeats, while auto-resume stops itself and
 * unfreezes the alarms once. The shared timer is created on the first start and disabled only when
 * both timers are off.
 */
namespace ArchestrA.AlarmGrid.UI.Grid.GridManager
{
    public class TimerManager : BaseManager
    {
        /// <summary>
        /// Count and interval are in ticks of the shared timer, so an interval of 5 means five
        /// seconds. Because the count is compared with ==, an interval below 1 is never reached and
        /// the timer never acts.
        /// </summary>
        private class TimerParam
        {
            private bool mIsTimerEnabled;

            public bool IsTimerEnabled
            {
                get { return mIsTimerEnabled; }
                set { mIsTimerEnabled = value; }
            }

            private int mTimerCount;

            public int TimerCount
            {
                get { return mTimerCount; }
                set { mTimerCount = value; }
            }

            private int mTimerInterval;

            public int TimerInterval
            {
                get { return mTimerInterval; }
                set { mTimerInterval = value; }
            }
        }

        /// <summary>
        /// Tracks the current color state. False means the normal colors are showing, so the next
        /// toggle flashes.
        /// </summary>
        private bool isInFlashStatus = false;
        private System.Windows.Forms.Timer timer = null;
        private TimerParam flashUnAckTimer = new TimerParam();
        private TimerParam autoResumeTimer = new TimerParam();
        private TimerManager()
        {
        }

        public TimerManager(AlarmClient controlGrid)
        {
            GridControl = controlGrid;
        }

        /// <summary>
        /// Creates the timer and attaches its handler once; later calls only re-enable it.
        /// </summary>
        private void StartTimer()
        {
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                timer.Interval = 1000; //One second
                timer.Tick += new System.EventHandler(timer_Tick);
            }
            if (!timer.Enabled)
            {
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// Leaves the shared timer running while either logical timer is still enabled.
        /// </summary>
        private void StopTimer()
        {
            if (timer != null)
            {
                if (!flashUnAckTimer.IsTimerEnabled && !autoResumeTimer.IsTimerEnabled)
                {
                    if (timer.Enabled)
                    {
                        timer.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// WinForms raises Tick on the UI thread, so this never runs alongside start or stop calls
        /// made there. Example: with a flash interval of 2 it flashes at 2 s, restores at 4 s and
        /// flashes again at 6 s.
        /// </summary>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            if (flashUnAckTimer.IsTimerEnabled)
            {
                flashUnAckTimer.TimerCount++;
                if (flashUnAckTimer.TimerCount == flashUnAckTimer.TimerInterval)
                {
                    flashUnAckTimer.TimerCount = 0;
                    if (isInFlashStatus)
                    {
                        GridControl.ColorManager.SetNormalColor4Unack();
                    }
                    else
                    {
                        GridControl.ColorManager.SetFlash4Unack();
                    }
                    isInFlashStatus = !isInFlashStatus;
                }
            }
            if (autoResumeTimer.IsTimerEnabled)
            {
                autoResumeTimer.TimerCount++;
                if (autoResumeTimer.TimerCount == autoResumeTimer.TimerInterval)
                {
                    // Stopping before the unfreeze makes auto-resume act only once;
                    // StopAutoResumeTimer already sets the count to zero.
                    StopAutoResumeTimer();
                    autoResumeTimer.TimerCount = 0;
                    GridControl.RuntimeBehaviorManager.UnFreezeAlarms();
                }
            }
        }

        public void StartFlashUnAckTimer(int timerInterval)
        {
            StartTimer();
            // The reset makes the first toggle always call SetFlash4Unack.
            isInFlashStatus = false;
            flashUnAckTimer.IsTimerEnabled = true;
            flashUnAckTimer.TimerCount = 0;
            flashUnAckTimer.TimerInterval = timerInterval;
        }

        public void StopFlashUnAckTimer()
        {
            flashUnAckTimer.IsTimerEnabled = false;
            flashUnAckTimer.TimerInterval = 0;
            flashUnAckTimer.TimerCount = 0;
            StopTimer();
        }

        public bool IsFlashUnAckTimerEnabled()
        {
            return flashUnAckTimer.IsTimerEnabled;
        }
        

        public bool IsAutoResumeTimerEnabled()
        {
            return autoResumeTimer.IsTimerEnabled;
        }

        public void StartAutoResumeTimer(int timerInterval)
        {
            // Disabled while its fields are reset and enabled last, so calling it again restarts
            // the countdown from zero.
            autoResumeTimer.IsTimerEnabled = false;
            StartTimer();
            autoResumeTimer.TimerCount = 0;
            autoResumeTimer.TimerInterval = timerInterval;
            autoResumeTimer.IsTimerEnabled = true;
        }

        public void StopAutoResumeTimer()
        {
            autoResumeTimer.IsTimerEnabled = false;
            autoResumeTimer.TimerInterval = 0;
            autoResumeTimer.TimerCount = 0;
            StopTimer();
        }
     
        /// <summary>
        /// Stops both timers so that the final StopTimer call can disable the shared timer.
        /// </summary>
        public void StopAllTimer()
        {
            StopAutoResumeTimer();
            StopFlashUnAckTimer();
        }
    }
}
