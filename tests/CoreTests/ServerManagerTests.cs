/*
 * Checks ServerManager's upload timer and its server check. A Period value counts seconds, so
 * casting small numbers gives one- and two-second periods that tests can observe by counting
 * ServerCalledUpload events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;
using Period = ServerManager.ServerManager.Period;

namespace CoreTests
{
    public class ServerManagerTests
    {
        [Fact]
        public void UploadTimerFiresEveryPeriodUntilStopped()
        {
            var manager = new ServerManager.ServerManager();
            Assert.Equal(Period.EveryMinute, manager.UploadingPeriod);
            manager.UploadingPeriod = Period.EveryDay;
            // EveryDay equals 86400, the seconds in a day, which shows a Period value is its
            // length in seconds.
            Assert.Equal(TimeSpan.FromDays(1).TotalSeconds, (int)manager.UploadingPeriod);
            manager.UploadingPeriod = (Period)1;
            int ticks = 0;
            manager.ServerCalledUpload += () => Interlocked.Increment(ref ticks);
            // With a 1 s period, 2.5 s yields 2 or 3 ticks depending on timing; the further 1.5 s
            // after stopping must add none.
            manager.StartUploadingTimer();
            Thread.Sleep(2500);
            manager.StopUploadingTimer();
            int seen = ticks;
            Assert.InRange(seen, 2, 3);
            Thread.Sleep(1500);
            Assert.Equal(seen, ticks);
        }

        [Fact]
        public void OffsetZeroTicksFallOnWholePeriodsOfTheClock()
        {
            var manager = new ServerManager.ServerManager();
            manager.UploadingPeriod = (Period)2;
            var times = new List<DateTime>();
            manager.ServerCalledUpload += () => { lock (times) times.Add(DateTime.Now); };
            // Sleeps until 300 ms past the next even two-second mark, so the start itself is off a
            // boundary: with 700 ms past an even second, it sleeps 2000 − 700 + 300 = 1600 ms.
            Thread.Sleep(2000 - (int)(DateTime.Now.TimeOfDay.TotalMilliseconds % 2000) + 300);
            manager.StartUploadingTimerOffsetZero();
            Thread.Sleep(4000);
            manager.StopUploadingTimer();
            Assert.Equal((Period)2, manager.UploadingPeriod);
            Assert.True(times.Count >= 2);
            // Each tick must fall within 200 ms of a multiple of 2 s: a tick 50 ms early gives
            // (1950 + 200) % 2000 = 150, inside 0–400.
            foreach (DateTime t in times)
                Assert.InRange((t.TimeOfDay.TotalMilliseconds + 200) % 2000, 0, 400);
        }

        [Fact]
        public void CheckServerStatusAnswersTrueWhenTheHostReplies()
        {
            var manager = new ServerManager.ServerManager();
            // Needs the host to answer; ServerStatus keeps the last reply, whose Status must be
            // Success.
            Assert.True(manager.CheckServerStatus());
            Assert.Equal(System.Net.NetworkInformation.IPStatus.Success, manager.ServerStatus.Status);
        }
    }
}
