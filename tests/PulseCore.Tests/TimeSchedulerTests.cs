/*
 * Table tests for TimeScheduler.ScheduleTime, which takes a moment, a daily window and the allowed
 * weekdays and returns the earliest time to act, or null. They show that a moment inside the
 * window is returned unchanged, and that one before it moves to the window's start. One at the
 * window's end moves to the next allowed day, disallowed days are skipped, no days gives null, and
 * a window whose end is before its start runs past midnight.
 */
using System;
using System.Collections.Generic;
using Pulse.Core.Schedule;
using Xunit;

namespace Pulse.Core.Tests
{
    public class TimeSchedulerTests
    {
        // 2026-12-14 is a Monday.
        private static DateTime? Schedule(string now, params DayOfWeek[] days) => Schedule(now, 8, 18, days);

        /// <summary>
        /// After and Before carry whole hours only, on 1 January of year 1; the date part plays no
        /// role.
        /// </summary>
        private static DateTime? Schedule(string now, int after, int before, params DayOfWeek[] days) => new TimeScheduler().ScheduleTime(new ScheduleInfo
        {
            Now = DateTime.Parse(now),
            After = new DateTime(1, 1, 1, after, 0, 0),
            Before = new DateTime(1, 1, 1, before, 0, 0),
            DaysOfWeek = new List<DayOfWeek>(days)
        });

        /// <summary>
        /// 17:59:59 is kept but 18:00:00 moves to Tuesday 08:00, so the end of the window is
        /// exclusive.
        /// </summary>
        [Theory]
        [InlineData("2026-12-14 08:00:00", "2026-12-14 08:00:00")]
        [InlineData("2026-12-14 17:59:59", "2026-12-14 17:59:59")]
        [InlineData("2026-12-14 07:59:59", "2026-12-14 08:00:00")]
        [InlineData("2026-12-14 18:00:00", "2026-12-15 08:00:00")]
        public void WindowEdges_OnAnAllowedDay(string now, string expected)
        {
            Assert.Equal(DateTime.Parse(expected), Schedule(now, DayOfWeek.Monday, DayOfWeek.Tuesday));
        }

        [Fact]
        public void DisallowedDays_AreSkipped_AndNoAllowedDayGivesNull()
        {
            // Monday only, at 18:30 after closing, skips to the next Monday, the 21st.
            Assert.Equal(DateTime.Parse("2026-12-21 08:00:00"), Schedule("2026-12-14 18:30:00", DayOfWeek.Monday));
            Assert.Equal(DateTime.Parse("2026-12-19 08:00:00"), Schedule("2026-12-14 12:00:00", DayOfWeek.Saturday));
            // With no allowed day there is no time at all.
            Assert.Null(Schedule("2026-12-14 12:00:00"));
        }

        // 22:00 to 06:00 on Mondays runs from Monday 22:00 to Tuesday 06:00.
        [Theory]
        [InlineData("2026-12-14 23:00:00", "2026-12-14 23:00:00")]
        [InlineData("2026-12-15 02:00:00", "2026-12-15 02:00:00")]
        [InlineData("2026-12-14 02:00:00", "2026-12-14 22:00:00")]
        [InlineData("2026-12-15 06:00:00", "2026-12-21 22:00:00")]
        public void WindowAcrossMidnight_EndsOnTheNextDay(string now, string expected)
        {
            // Monday 02:00 is before Monday's window opens, so it waits until 22:00; Tuesday 06:00
            // is the exclusive end, so it moves on to the next Monday night.
            Assert.Equal(DateTime.Parse(expected), Schedule(now, 22, 6, DayOfWeek.Monday));
        }
    }
}
