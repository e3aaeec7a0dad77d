/*
 * Tracks how often a user has dismissed a custom balloon and turns that count into a throttle on
 * showing it again. Setting CloseButtonClickCount re-derives the show-delay limit at ten scan
 * ticks per click and re-arms a reset budget. IsAllow4ShowCustomBalloon consumes the delay counter
 * once per scan. Try2Reset consumes the reset budget until the click count is cleared. Setters on
 * all three counters silently ignore out-of-range values, so callers can increment without
 * checking bounds.
 */
using System;

namespace GCCMbSensord.Ballons
{
    internal class CloseButtonRule
    {
        public CloseButtonRule()
        {
            ScanInterval = TimeSpan.FromSeconds(3);
            CloseButtonClickCount = 0;
            MaxCloseButtonClickCount = VAL_MAX_CLOSE_BUTTON_CLICK_COUNT;
            ShowBalloonDelayCount = 0;
            MaxShowBalloonDelayCount = 0;
            MaxResetCount = 0;
            ResetCount = 0;
        }

        public TimeSpan ScanInterval { get; set; }
        public bool IsEnable
        {
            // Any nonzero click count means throttling is active.
            get { return (CloseButtonClickCount > 0); }
        }
        
        private const int VAL_MAX_CLOSE_BUTTON_CLICK_COUNT = 6;
        private int m_closeButtonClickCount;
        public int MaxCloseButtonClickCount { get; protected set; }
        public int CloseButtonClickCount
        {
            get { return(m_closeButtonClickCount); }
            set
            {
                if (m_closeButtonClickCount == value)
                    return;
                // Values of six or more are dropped, so the count stays at most five and the delay
                // limit tops out at 50 ticks.
                if (value >= MaxCloseButtonClickCount)
                    return;
                m_closeButtonClickCount = value;
                if (m_closeButtonClickCount > 0 )
                {
                    // For example, two clicks give a delay limit of 20. Both counters restart
                    // whenever the click count changes.
                    MaxShowBalloonDelayCount = m_closeButtonClickCount * 10;
                    ShowBalloonDelayCount = 0;
                    MaxResetCount = VAL_MAX_RESET_COUNT;
                    ResetCount = 0;
                }
                else
                {
                    MaxShowBalloonDelayCount = 0;
                    ShowBalloonDelayCount = 0;
                    MaxResetCount = 0;
                    ResetCount = 0;
                }
            }
        }
        public int MaxShowBalloonDelayCount { get; protected set; }
        private int m_showBalloonDelayCount;
        public int ShowBalloonDelayCount
        {
            get { return(m_showBalloonDelayCount); }
            set
            {
                if (m_showBalloonDelayCount == value)
                    return;
                // Writes above the limit are dropped, so the increment in
                // IsAllow4ShowCustomBalloon cannot overshoot it.
                if (value > MaxShowBalloonDelayCount)
                    return;
                m_showBalloonDelayCount = value;
            }
        }
        private const int VAL_MAX_RESET_COUNT = 2;
        private int m_resetCount;
        public int MaxResetCount { get; protected set; }
        public int ResetCount
        {
            get { return(m_resetCount); }
            set
            {
                if (m_resetCount == value)
                    return;
                if (value > MaxResetCount)
                    return;
                m_resetCount = value;
            }
        }

        public TimeSpan ScanIntervalToTimeSpan()
        {
            if (MaxShowBalloonDelayCount == 0)
                return(ScanInterval);
            // Stretches the scan period by the delay limit: 3 seconds with a limit of 20 gives 60
            // seconds.
            return (TimeSpan.FromSeconds(ScanInterval.TotalSeconds * MaxShowBalloonDelayCount));
        }

         public bool IsAllow4ShowCustomBalloon() 
        {
            return(IsAllow4ShowCustomBalloon(true));
        }
        public bool IsAllow4ShowCustomBalloon(bool bIncreaseShowBalloonDelayCount)
        {
            bool bRes = true;
            
            if (CloseButtonClickCount == 0)
                return(bRes);
            if (MaxShowBalloonDelayCount == 0)
                return(bRes);
            // A counter that is already at the limit lets this call through and starts a new
            // cycle.
            if (ShowBalloonDelayCount >= MaxShowBalloonDelayCount)
            {
                ShowBalloonDelayCount = 0;
                return(bRes);
            }
            if (bIncreaseShowBalloonDelayCount)
                ShowBalloonDelayCount += 1;
            // With a limit of 10, calls one to nine return false and the tenth returns true and
            // zeroes the counter. Without the increment, the result stays false.
            bRes = (ShowBalloonDelayCount == MaxShowBalloonDelayCount);
            if (bRes)
                ShowBalloonDelayCount = 0;
            return(bRes);
        }

        public void Renew4ResetCount()
        {
            // Re-arms the budget of two deferred reset attempts only while throttling is active;
            // otherwise Try2Reset becomes a no-op.
            if (IsEnable)
            {
                MaxResetCount = VAL_MAX_RESET_COUNT;
                ResetCount = 0;
            }
            else
            {
                MaxResetCount = 0;
                ResetCount = 0;
            }
        }
        public void Try2Reset()
        {
            Try2Reset(false);
        }
        public void Try2Reset(bool bForceReset)
        {
            if (MaxResetCount == 0)
                return;
            // Clearing the click count goes through its setter, which zeroes every delay and reset
            // counter.
            if (bForceReset)
                CloseButtonClickCount = 0;
            else
            {
                // The first two unforced calls only count up. The third call clears the click
                // count.
                if (ResetCount >= MaxResetCount)
                    CloseButtonClickCount = 0;
                else
                    ResetCount += 1;
            }
        }
    }
}
