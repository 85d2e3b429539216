/*
 * Raises an upload event on a fixed period and pings a fixed host to report whether it answers.
 * The period lives only in the timer's Interval, in milliseconds, and UploadingPeriod converts
 * seconds to and from it. The constructor sets a one-minute default. StartUploadingTimerOffsetZero
 * shortens the first interval so ticks line up with the clock, then restores the full period after
 * that tick.
 */
using System.Timers;
using System.Net.NetworkInformation;

namespace ServerManager
{
    public class ServerManager
    {
        /// <summary>
        /// Member values are seconds.
        /// </summary>
        public enum Period
        {
            Every10secForTest = 15,
            Every30Sec = 30,
            EveryMinute = 60,
            Every5Minutes = 300,
            Every10Minutes = 600,
            Every60Minutes = 3600,
            EveryDay = 86400,
        }
        public delegate void ServerCallUploadingHandler();
        public event ServerCallUploadingHandler ServerCalledUpload;

        System.Timers.Timer uploadingTimer;
        public Period UploadingPeriod
        {
            // An interval that is not a whole period, such as a shortened first one of 42500 ms,
            // reads back as 42, which is not a named member.
            get { return (Period)(int)(uploadingTimer.Interval / 1000); }
            set { uploadingTimer.Interval = (int)value * 1000; }
        }
        Ping Pinger;
        readonly string ServerHostName = "upload.example";
        public PingReply ServerStatus;


        public ServerManager()
        {
            uploadingTimer = new System.Timers.Timer();
            uploadingTimer.Elapsed += new ElapsedEventHandler(UploadingTimer_Elapsed);
            UploadingPeriod = Period.EveryMinute;
            Pinger = new Ping();
            
        }

        void UploadingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Without subscribers the event is null, so the tick does nothing.
            if (ServerCalledUpload != null)
            {
                ServerCalledUpload(); //fires event
            }
        }


        public void StartUploadingTimer()
        {
            uploadingTimer.Enabled = true;
        }
        public void StartUploadingTimerOffsetZero()
        {
            // The first tick waits for the next whole multiple of the period on the clock, then the
            // period is restored so the ticks after it come every period.
            Period period = UploadingPeriod;
            // With a 60000 ms period at 10:00:17.250, the remainder is 17250, so the first tick
            // waits 42750 ms and lands at 10:01:00.
            uploadingTimer.Interval -= System.DateTime.Now.TimeOfDay.TotalMilliseconds % uploadingTimer.Interval;
            ElapsedEventHandler restore = null;
            // The handler removes itself, so only the first tick restores the period.
            restore = (sender, e) => { uploadingTimer.Elapsed -= restore; UploadingPeriod = period; };
            uploadingTimer.Elapsed += restore;
            StartUploadingTimer();
        }
        public void StopUploadingTimer()
        {
            uploadingTimer.Enabled = false;
        }

        public bool CheckServerStatus()
        {
            // Blocks until a reply or timeout; the reply is kept for callers.
            ServerStatus = Pinger.Send(ServerHostName);
            if (ServerStatus.Status == IPStatus.Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }

}
