using System;
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer.Enums;
using Xunit;

namespace Tests
{
    public class ReportTests : DatabaseTest
    {
        private const int Usd = (int)CurrentLableId.USD;
        private static readonly DateTime Day = new DateTime(2026, 1, 5);

        internal static void AddPrice(int lableId, double price, DateTime at, int? priceSourceId = 1)
        {
            var dx = Base.CreateNewDX();
            dx.PriceGolds.InsertOnSubmit(new PriceGold { Id = Guid.NewGuid(), LableId = lableId, Price = price.ToString(), PriceNum = price, SalePriceNum = price, BuyPriceNum = price, DateTimeCreate = at, PriceSourceId = priceSourceId });
            dx.SubmitChanges();
        }

        private static string[] ChannelReport(DateTime day)
        {
            var report = new ReportLablePriceService().GetReportChannelPrice(day, Usd).Entity;
            return new[] { report.FirstPrice, report.LastPrice, report.MinitPrice, report.MaxPrice };
        }

        [Fact]
        public void GetReportChannelPrice_GivesTheDaysFirstLastMinAndMax()
        {
            AddPrice(Usd, 100, Day.AddHours(9));
            AddPrice(Usd, 130, Day.AddHours(10));
            AddPrice(Usd, 120, Day.AddHours(11));
            AddPrice(Usd, 90, Day.AddDays(1).AddHours(9));

            Assert.Equal(new[] { "120", "100", "100", "130" }, ChannelReport(Day));
        }

        [Fact]
        public void GetReportChannelPrice_OnePriceOrNoneOnTheDay()
        {
            AddPrice(Usd, 100, Day.AddHours(9));

            Assert.Equal(new[] { "100", "100", "100", "100" }, ChannelReport(Day));
            Assert.Equal(new[] { "0", "0", "0", "0" }, ChannelReport(Day.AddDays(1)));
        }
    }
}
