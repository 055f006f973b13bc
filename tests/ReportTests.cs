/*
 * Checks the price summaries built by ReportLablePriceService. These are the channel report of a
 * day's first, last, min and max prices, the cached ReportLablePrice row refreshed from recent
 * prices, and lookups of those rows by lable, by price source and by a store's per-lable source.
 * Rows are seeded with AddPrice, which writes PriceGold rows directly and is shared with
 * PriceServiceTests. Report rows are written through InsertOrUpdateReportLablePrice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationLayer;
using ApplicationLayer.SroreService;
using DomainLayer;
using InfrastructureLayer.Enums;
using Xunit;

namespace Tests
{
    public class ReportTests : DatabaseTest
    {
        private const int Usd = (int)CurrentLableId.USD;
        private static readonly DateTime Day = new DateTime(2026, 1, 5);

        /// <summary>
        /// Writes one price row without any service validation. The string Price, PriceNum and
        /// BuyPriceNum all come from price, SalePriceNum falls back to price when sale is null, and
        /// the source defaults to 1.
        /// </summary>
        internal static void AddPrice(int lableId, double price, DateTime at, int? priceSourceId = 1, double? sale = null)
        {
            var dx = Base.CreateNewDX();
            dx.PriceGolds.InsertOnSubmit(new PriceGold { Id = Guid.NewGuid(), LableId = lableId, Price = price.ToString(), PriceNum = price, SalePriceNum = sale ?? price, BuyPriceNum = price, DateTimeCreate = at, PriceSourceId = priceSourceId });
            dx.SubmitChanges();
        }

        /// <summary>
        /// Returns the channel report's values in the order first, last, min, max.
        /// </summary>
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
            // This next-day 90 lies outside Day, so the min stays 100.
            AddPrice(Usd, 90, Day.AddDays(1).AddHours(9));

            // First 100 and last 120 follow time order, while min 100 and max 130 follow value.
            Assert.Equal(new[] { "100", "120", "100", "130" }, ChannelReport(Day));
        }

        [Fact]
        public void GetReportChannelPrice_OnePriceOrNoneOnTheDay()
        {
            AddPrice(Usd, 100, Day.AddHours(9));

            Assert.Equal(new[] { "100", "100", "100", "100" }, ChannelReport(Day));
            // A day with no prices yields "0" for all four values.
            Assert.Equal(new[] { "0", "0", "0", "0" }, ChannelReport(Day.AddDays(1)));
        }
    
        [Fact]
        public void SetReportLablePrice_RefreshesTheRowFromTheLastPrices()
        {
            var reports = new ReportLablePriceService();
            AddPrice(Usd, 100, Day.AddHours(9));
            // The first refresh creates the row from the single 100 price, so the second refresh
            // below updates it instead of inserting a new row.
            reports.SetReportLablePrice(Usd, null);
            AddPrice(Usd, 130, Day.AddHours(10), 1, 135);
            AddPrice(Usd, 120, Day.AddHours(11), 1, 125);

            Assert.Equal("ReportLablePrice Table Updated.", reports.SetReportLablePrice(Usd, null).Message);

            var row = Base.CreateNewDX().ReportLablePrices.Single();
            // The row uses PriceNum, not the sale values 135 and 125. The new price is 120, the
            // previous one 130, the max 130 and the min 100.
            Assert.Equal(new[] { 120.0, 130, 130, 100 }, new[] { row.NewPrice, row.PrePrice, row.MaxPrice, row.MinPrice });
            // 120 - 130 gives -10, so the direction is down.
            Assert.Equal(new[] { "down", "-10" }, new[] { row.DirectionPrice, row.Diff });
        }

        [Fact]
        public void GetReportLablePrice_ReadsOneLableOrAllOfASource()
        {
            var reports = new ReportLablePriceService();
            reports.InsertOrUpdateReportLablePrice(new ReportLablePrice { LableId = Usd, LableEnName = "USD", NewPrice = 100 });
            reports.InsertOrUpdateReportLablePrice(new ReportLablePrice { LableId = Usd, PriceSourceId = 2, NewPrice = 200 });
            // Same lable and no source, so this updates the 100 row to 110 instead of adding a
            // row. The source-2 row stays separate.
            reports.InsertOrUpdateReportLablePrice(new ReportLablePrice { LableId = Usd, LableEnName = "USD", NewPrice = 110 });

            Assert.Equal(110, reports.GetReportLablePriceByLableId(Usd, null).Entity.NewPrice);
            Assert.Equal(200, reports.GetReportLablePrice(Usd, 2).Entity.NewPrice);
            // Listing with a null source returns only the sourceless row (110), not the source-2
            // row.
            Assert.Equal(new[] { 110.0 }, reports.GetReportLablePrice(null).Entity.Select(m => m.NewPrice));
            // EUR has no report row, so the lookup fails.
            Assert.False(reports.GetReportLablePrice((int)CurrentLableId.EUR, null).IsSuccess);
        }

        [Fact]
        public void GetReportLablePriceByListLableIds_ReadsEachStoreLableAtTheStoresSource()
        {
            var reports = new ReportLablePriceService();
            var eur = (int)CurrentLableId.EUR;
            reports.InsertOrUpdateReportLablePrice(new ReportLablePrice { LableId = Usd, PriceSourceId = 1, NewPrice = 100 });
            reports.InsertOrUpdateReportLablePrice(new ReportLablePrice { LableId = Usd, PriceSourceId = 2, NewPrice = 200 });
            reports.InsertOrUpdateReportLablePrice(new ReportLablePrice { LableId = eur, PriceSourceId = 1, NewPrice = 300 });
            var stores = new StoreService();
            stores.InsertOrUpdate(new Store { FaName = "طلافروشی", CityId = 1 });
            var storeUsd = stores.GetHobabLablePriceStore(1, Usd);
            // Store 1 reads USD from source 2, while EUR keeps source 1.
            storeUsd.PriceSourceId = 2;
            stores.UpdateLablePriceChange(storeUsd);

            // Results follow the given list order: EUR from source 1 (300), then USD from the
            // store's source 2 (200).
            Assert.Equal(new[] { 300.0, 200 }, reports.GetReportLablePriceByListLableIds(1, new List<int> { eur, Usd }).Entity.Select(m => m.NewPrice));
            // Without a list the expected values are USD 100 and EUR 300, so USD is read at source
            // 1 here.
            Assert.Equal(new[] { 100.0, 300 }, reports.GetReportLablePriceByListLableIds(1).Entity.Select(m => m.NewPrice));
        }
    }
}
