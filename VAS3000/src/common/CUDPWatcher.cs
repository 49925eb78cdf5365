using System;
using System.Windows.Threading;

namespace VAS3000.common
{
    public delegate void UDPWatcherEventHandler(int appid, int devid);

    /// <summary>
    /// Watchdog on the dispatcher of the thread that makes it, ticking every 100 ms. Run with
    /// runWahter, it reports onUDPWahterEventChange once it has been quiet for its period (the
    /// pages end their busy state there). For a split upload, setWatchSegNum arms it at part 0 and
    /// setAckSegIndex takes each acknowledged part: the report then names the part to send next
    /// (gNeedProcesindex, at once after an acknowledgement, again after each quiet period); after
    /// tryCount quiet periods without progress isError asks for a restart from part 0, and when
    /// that fails as often the watcher gives up (gNeedProcesindex -1).
    /// </summary>
    public class CUDPWatcher
    {
        public int appID;
        public int devID;
        public bool isError;

        public event UDPWatcherEventHandler onUDPWahterEventChange;

        private readonly DispatcherTimer timer = new DispatcherTimer();
        private readonly int quietTicks;
        private readonly int tryCount;
        private int ticks;
        private int segNum;
        private int needIndex = -1;
        private int tries;

        /// <param name="quiet">quiet period in 100 ms ticks</param>
        /// <param name="tries">resends of a part before a restart</param>
        public CUDPWatcher(int quiet, int tries = 1)
        {
            quietTicks = quiet;
            tryCount = tries;
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += Timer_Tick;
        }

        public void runWahter()
        {
            ticks = 0;
            timer.Start();
        }

        public void stopWatcher()
        {
            timer.Stop();
        }

        /// <summary>
        /// Part 0 of an upload of n parts has just been sent.
        /// </summary>
        public void setWatchSegNum(int n)
        {
            segNum = n;
            needIndex = 0;
            isError = false;
            runWahter();
        }

        /// <summary>
        /// The device acknowledged part index; the next part is reported on the next tick.
        /// </summary>
        public void setAckSegIndex(int index)
        {
            if (needIndex < 0)
                return;
            tries = 0;
            needIndex = index + 1 < segNum ? index + 1 : -1;
            if (needIndex < 0)
                stopWatcher();
            else
                ticks = quietTicks - 1;
        }

        public int gNeedProcesindex()
        {
            return needIndex;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (++ticks < quietTicks)
                return;
            ticks = 0;
            if (needIndex >= 0)
            {
                tries++;
                if (tries > 2 * tryCount)
                {
                    needIndex = -1;
                    tries = 0;
                    stopWatcher();
                    return;
                }
                isError = tries == tryCount + 1;
            }
            onUDPWahterEventChange?.Invoke(appID, devID);
        }
    }
}
