/*
 * Exercises AlarmService against a fresh database. It covers channel posts with ordered price
 * labels, alarms attached to posts with optional weekday rows, and the per-day AlarmToday schedule
 * that UpdateAlarmToday builds. The helpers insert through the service and then read the stored
 * row back, so each test works with ids the database assigned. Tests that check deletion or the
 * schedule call UpdateAlarmToday first, so that today rows exist to be counted or read.
 */
using System;
using System.Linq;
using ApplicationLayer;
using DomainLayer;
using Xunit;

namespace Tests
{
    public class AlarmTests : DatabaseTest
    {
        private readonly AlarmService alarms = new AlarmService();
        private readonly int today;

        public AlarmTests()
        {
            // Finds the weekday row whose English name matches the current day, such as "Friday".
            // Single throws unless exactly one row matches, so the seeded day table must hold each
            // name once. Tests that need another day use today % 7 + 1, which gives 1 for 7 and 4
            // for 3.
            today = Base.CreateNewDX().DayOfWeeks.Single(m => m.EnName == DateTime.Now.DayOfWeek.ToString()).Id;
        }

        private ChannelPost AddPost(int type = 1, params int[] lableIds)
        {
            var post = NewPostLables(0, lableIds);
            post.ChannelId = 1;
            post.Type = type;
            post.IsActive = true;
            alarms.InsertPost(post);
            // The new post is taken as the last one of channel 1. This holds because every test
            // starts empty and adds posts one at a time.
            return alarms.GetChannelPostsByChannelId(1).Entity.Last();
        }

        private static ChannelPost NewPostLables(int postId, params int[] lableIds)
        {
            var post = new ChannelPost { Id = postId, Name = "قیمت" };
            for (int i = 0; i < lableIds.Length; i++)
            {
                // OrderIndex counts down from the list length: for labels 5, 6, label 5 gets 2 and
                // label 6 gets 1. The tests read them back as 6, 5, so the list comes back by
                // ascending OrderIndex.
                post.ChannelPostLablePrices.Add(new ChannelPostLablePrice { LablePriceId = lableIds[i], OrderIndex = lableIds.Length - i });
            }
            return post;
        }

        private AlarmPost AddAlarm(int postId, int type, int? dayId, int start = 0, int end = 1439, int repeat = 0, DateTime? inDate = null)
        {
            // CounterTimet and StartCounterTime both start at the first minute. The default range
            // 0 to 1439 spans a whole day in minutes, and InDate defaults to today's date.
            var alarm = new AlarmPost { ChannelPostId = postId, IsActive = true, AlarmType = type, InDate = inDate ?? DateTime.Now.Date, CounterTimet = start, StartCounterTime = start, EndCounterTime = end, RepeatMinute = repeat };
            if (dayId.HasValue)
            {
                alarm.AlarmPostDays.Add(new AlarmPostDay { DayOfWeekId = dayId.Value });
            }
            alarms.InsertAlarm(alarm);
            return alarms.GetListAlarmPostByPostId(postId).Entity.Last();
        }

        [Fact]
        public void ChannelPosts_AddEditToggleAndFind()
        {
            var post = AddPost(2, 5, 6);
            Assert.Equal(new[] { 6, 5 }, alarms.GetListChannelPostLablePriceByChannelPostId(post.Id).Select(m => m.LablePriceId));

            // Editing replaces the post's whole label list: 5, 6 become 9, 8, 7, read back by the
            // OrderIndex that NewPostLables counts down.
            Assert.Equal("Post Edited", alarms.EditePost(NewPostLables(post.Id, 7, 8, 9)).Message);
            Assert.True(alarms.ToggleActiveChannelPost(post.Id).IsSuccess);

            Assert.Equal(new[] { 9, 8, 7 }, alarms.GetListChannelPostLablePriceByChannelPostId(post.Id).Select(m => m.LablePriceId));
            Assert.False(alarms.GetChannelPostById(post.Id).Entity.IsActive);
            Assert.Equal(post.Id, alarms.GetChannelPostByType(2).Entity.Single().Id);
            Assert.Empty(alarms.GetChannelPostByType(1).Entity);
            Assert.False(alarms.GetChannelPostById(999).IsSuccess);
        }

        [Fact]
        public void DelereChannelPost_RemovesItsLablesAndAlarmsWithTheirDays()
        {
            var post = AddPost(1, 5);
            AddAlarm(post.Id, 2, today);
            // Building today's rows here lets the final count prove that deleting the post also
            // removes its AlarmToday rows.
            alarms.UpdateAlarmToday();

            Assert.Equal("پست با موفقیت حذف گردید.", alarms.DelereChannelPost(post.Id).Message);
            // A second delete of the same id fails, since the post and its rows are already gone.
            Assert.False(alarms.DelereChannelPost(post.Id).IsSuccess);

            var dx = Base.CreateNewDX();
            Assert.Equal(0, dx.ChannelPosts.Count() + dx.ChannelPostLablePrices.Count() + dx.AlarmPosts.Count() + dx.AlarmPostDays.Count() + dx.AlarmTodays.Count());
        }

        [Fact]
        public void Alarms_AddToggleFindAndDeleteWithDaysAndTodayRows()
        {
            var post = AddPost();
            var alarm = AddAlarm(post.Id, 2, today);
            alarms.UpdateAlarmToday();

            Assert.True(alarms.ToggleActiveAlarm(alarm.Id).IsSuccess);
            Assert.False(alarms.GetAlarmPostById(alarm.Id).Entity.IsActive);
            Assert.Equal(today, alarms.GetAlarmPostById(alarm.Id).Entity.AlarmPostDays.Single().DayOfWeekId);
            Assert.True(alarms.DeleteAlarm(alarm.Id).IsSuccess);

            var dx = Base.CreateNewDX();
            Assert.Equal(0, dx.AlarmPosts.Count() + dx.AlarmPostDays.Count() + dx.AlarmTodays.Count());
            Assert.False(alarms.GetAlarmPostById(alarm.Id).IsSuccess);
        }

        [Fact]
        public void UpdateAlarmToday_BuildsTodaysScheduleFromSingleDailyAndRegularAlarms()
        {
            var post = AddPost();
            var single = AddAlarm(post.Id, 1, null, start: 600);
            // Left out of the schedule: this single alarm is dated tomorrow, and the daily one two
            // lines down is for a different weekday.
            AddAlarm(post.Id, 1, null, start: 610, inDate: DateTime.Now.Date.AddDays(1));
            var daily = AddAlarm(post.Id, 2, today, start: 620);
            AddAlarm(post.Id, 2, today % 7 + 1, start: 630);
            // Type 3 repeats every 30 minutes between minutes 700 and 760. The test expects rows
            // at 720 and 750 only, with no row at the start minute 700.
            var regular = AddAlarm(post.Id, 3, today, start: 700, end: 760, repeat: 30);

            Assert.True(alarms.UpdateAlarmToday().IsSuccess);

            var schedule = alarms.GetAllAlarmToday().Entity.Select(m => new { m.AlarmPostId, m.CounterTime }).ToList();
            // The expected schedule, in counter-time order, is the single alarm at 600, the daily
            // one at 620 and the two repeats of the regular one.
            Assert.Equal(new[] { new { AlarmPostId = single.Id, CounterTime = 600 }, new { AlarmPostId = daily.Id, CounterTime = 620 }, new { AlarmPostId = regular.Id, CounterTime = 720 }, new { AlarmPostId = regular.Id, CounterTime = 750 } }, schedule);
            Assert.Equal(regular.Id, alarms.GetAlarmTodayByCounterTime(720).Entity.Single().AlarmPostId);
        }

        [Fact]
        public void GetAlarmPostByType_GivesTheActiveAlarmsOfThisMinuteAndDay()
        {
            var post = AddPost(3);
            var now = AddAlarm(post.Id, 2, today);
            AddAlarm(post.Id, 2, today % 7 + 1);
            // Minute 1440 lies past 1439, the last minute of a day, so this alarm never matches
            // the current minute. The alarm on the next line is switched off right after it is
            // added.
            AddAlarm(post.Id, 2, today, start: 1440, end: 1440);
            alarms.ToggleActiveAlarm(AddAlarm(post.Id, 2, today).Id);

            // GetAlarmPostByType takes the post type, here 3 as given to AddPost. It yields only
            // the active alarm whose day and minute range cover now. No type 1 post exists, so
            // that query is empty.
            Assert.Equal(now.Id, alarms.GetAlarmPostByType(3).Entity.Single().Id);
            Assert.Empty(alarms.GetAlarmPostByType(1).Entity);
        }
    }
}
