using System;
using System.Collections.Generic;
using System.Linq;
using ReputationLib;
using Xunit;

namespace ReputationLib.Tests
{
    public class RepItemCollectionTests : DbTest
    {
        [Fact]
        public void GetData_LoadsOnlyTheMembersReadings_InTimeOrder_WithChangeValues()
        {
            DateTime day = DateTime.Today.AddDays(-3);
            RepItemCollection stored = new RepItemCollection();
            // Readings are added out of time order and include member 2, so the load must filter
            // and sort.
            stored.AddReading(Reading(1, day.AddDays(2), (RepCategory.XP, 130)));
            stored.AddReading(Reading(2, day.AddDays(1), (RepCategory.XP, 999)));
            stored.AddReading(Reading(1, day, (RepCategory.XP, 100), (RepCategory.CC, 7)));

            RepItemCollection loaded = new RepItemCollection();
            loaded.GetData();

            // The first reading holds XP and CC, so its time shows twice, and member 2's reading
            // is absent.
            Assert.Equal(new[] { day, day, day.AddDays(2) }, loaded.Select(item => item.TimeScraped));
            Assert.All(loaded, item => Assert.Equal(1, item.CPUserID));
            RepItem latestXP = loaded.Last();
            // The change is measured against the earlier XP reading: 130 - 100 = 30; first
            // readings in a category get 0.
            Assert.Equal((RepCategory.XP, 130, 30), (latestXP.Category, latestXP.Value, latestXP.ChangeValue));
            Assert.All(loaded.Take(2), item => Assert.Equal(0, item.ChangeValue));
        }

        [Fact]
        public void GetData_WithAdjustExistingDbTotals_RewritesTheStoredTotal()
        {
            // The stored total of 99 does not match XP + CC = 15.
            new RepItemCollection().AddReading(Reading(1, DateTime.Now,
                (RepCategory.XP, 10), (RepCategory.CC, 5), (RepCategory.pts_All, 99)));

            Globals.AdjustExistingDbTotals = true;
            RepItemCollection adjusted = new RepItemCollection();
            adjusted.GetData();
            Assert.Equal(15, adjusted.GetLatestPointValue(RepCategory.pts_All));

            Globals.AdjustExistingDbTotals = false;
            RepItemCollection reloaded = new RepItemCollection();
            reloaded.GetData();
            // Still 15 with the flag off, because the first load wrote the total back.
            Assert.Equal(15, reloaded.GetLatestPointValue(RepCategory.pts_All));
            Assert.Equal(10, reloaded.GetLatestPointValue(RepCategory.XP));
        }

        [Fact]
        public void LatestAndDailyAverage_OverSeveralDays()
        {
            RepItemCollection items = new RepItemCollection();
            // (900 - 100) points over just over 400 days gives 2; XP has one reading, so its
            // average is 0.
            items.AddRange(Reading(1, DateTime.Today.AddDays(-400), (RepCategory.pts_All, 100), (RepCategory.XP, 50)));
            items.AddRange(Reading(1, DateTime.Now, (RepCategory.pts_All, 900)));

            Assert.Equal(900, items.GetLatestPointValue(RepCategory.pts_All));
            // The latest value is taken per category, so XP keeps 50 although the newest reading
            // has no XP.
            Assert.Equal(50, items.GetLatestPointValue(RepCategory.XP));
            Assert.Equal(2, items.GetDailyAverage(RepCategory.pts_All));
            Assert.Equal(0, items.GetDailyAverage(RepCategory.XP));
        }

        [Fact]
        public void GetCurrentPeriodPoints_CountsFromTheLastReadingBeforeThePeriod()
        {
            DateTime today = DateTime.Today;
            // First day of this month; the next line gives the first day of the year.
            DateTime month = today.AddDays(1 - today.Day);
            DateTime year = today.AddDays(1 - today.DayOfYear);
            var periods = new Dictionary<RepPeriod, (DateTime start, DateTime end)>()
            {
                { RepPeriod.Today, (today, today.AddDays(1)) },
                { RepPeriod.Week, (today.WeekStartDate(), today.WeekStartDate().AddDays(7)) },
                { RepPeriod.Month, (month, month.AddMonths(1)) },
                { RepPeriod.Year, (year, year.AddYears(1)) },
            };

            foreach (var (period, (start, end)) in periods)
            {
                RepItemCollection items = new RepItemCollection();
                items.AddRange(Reading(1, start.AddDays(-30), (RepCategory.pts_All, 10)));
                // Earned counts from this reading one second before the start: 175 - 100 = 75, not
                // from 10 or 150.
                items.AddRange(Reading(1, start.AddSeconds(-1), (RepCategory.pts_All, 100)));
                items.AddRange(Reading(1, start, (RepCategory.pts_All, 150)));
                items.AddRange(Reading(1, DateTime.Now, (RepCategory.pts_All, 175)));

                // DateTime.Now moves on during the call, so projected must lie between the figures
                // from the times before and after it.
                double daysBefore = (DateTime.Now - start).TotalDays;
                items.GetCurrentPeriodPoints(period, RepCategory.pts_All, out int earned, out int projected);
                double daysAfter = (DateTime.Now - start).TotalDays;

                double periodDays = (end - start).TotalDays;
                Assert.Equal(75, earned);
                Assert.InRange(projected, Math.Ceiling(75 * periodDays / daysAfter), Math.Ceiling(75 * periodDays / daysBefore));

                // With no reading before the period, it counts from the first inside it.
                items.RemoveRange(0, 2);
                items.GetCurrentPeriodPoints(period, RepCategory.pts_All, out earned, out projected);
                // After removing both earlier readings, the baseline is 150 at the start: 175 -
                // 150 = 25.
                Assert.Equal(25, earned);
            }
        }

        [Fact]
        public void Calculations_OnAnEmptyCollection_GiveZero()
        {
            RepItemCollection items = new RepItemCollection();
            items.GetCurrentPeriodPoints(RepPeriod.Week, RepCategory.pts_All, out int earned, out int projected);

            // An empty collection gives zero for every figure rather than throwing.
            Assert.Equal((0, 0, 0, 0), (items.GetLatestPointValue(RepCategory.pts_All), items.GetDailyAverage(RepCategory.pts_All), earned, projected));
        }

        [Fact]
        public void DateExtensions()
        {
            DateTime wednesday = new DateTime(2026, 12, 9, 15, 30, 0);
            // The week start drops the time of day and goes back three days here.
            Assert.Equal(new DateTime(2026, 12, 6), wednesday.WeekStartDate());

            // With the flag true, a time later on the end day still counts as inside; with false,
            // the same call is false.
            Assert.True(wednesday.Between(wednesday.Date, wednesday.Date, true));
            Assert.True(wednesday.Between(wednesday.AddDays(-1), wednesday.Date, true));
            Assert.False(wednesday.Between(wednesday.Date, wednesday.Date, false));
            Assert.False(wednesday.Between(wednesday.Date.AddDays(1), wednesday.Date.AddDays(2), true));
        }
    }
}
