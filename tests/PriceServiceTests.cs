/*
 * Drives PriceService against the database that DatabaseTest supplies and checks results by
 * reading rows back through a fresh Base.CreateNewDX() context. The insert tests go through
 * InsertAsync, so validation, sale and buy offsets, the report row and the lable status all take
 * part. The read, prune, page and delete tests seed PriceGold rows directly with
 * ReportTests.AddPrice, which skips that validation. Assertions such as Single() and Count()
 * expect no other price rows to exist when a test begins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer.Enums;
using InfrastructureLayer.HelperClass;
using Xunit;

namespace Tests
{
    public class PriceServiceTests : DatabaseTest
    {
        private const int Usd = (int)CurrentLableId.USD;
        private static readonly DateTime Day = new DateTime(2026, 1, 5);
        private readonly PriceService prices = new PriceService();

        /// <summary>
        /// Seeds one USD price per hour on Day, starting at 09:00. For example, (100, 110, 120,
        /// 130) lands at 09:00, 10:00, 11:00 and 12:00, which the hour-window test depends on.
        /// </summary>
        private static void AddDayPrices(params double[] dayPrices)
        {
            for (int i = 0; i < dayPrices.Length; i++)
            {
                ReportTests.AddPrice(Usd, dayPrices[i], Day.AddHours(9 + i));
            }
        }

        [Fact]
        public async Task InsertAsync_StoresPriceWithLableChanges_RefreshesReport_MarksLableActive()
        {
            // These offsets are added to the raw price. 42000 is stored with sale 42000+100=42100
            // and buy 42000-50=42050, as asserted below.
            new LablePriceService().Edite(new LablePrice { Id = Usd, FaName = "دلار", PriceChanges = 100, PriceChangesBuy = -50 });

            var answer = await prices.InsertAsync(Usd, "42000", "test", null);

            Assert.True(answer.IsSuccess, answer.Message);
            var stored = Base.CreateNewDX().PriceGolds.Single();
            Assert.Equal(new double?[] { 42000, 42100, 42050 }, new[] { stored.PriceNum, stored.SalePriceNum, stored.BuyPriceNum });
            var report = new ReportLablePriceService().GetReportLablePriceByLableId(Usd, null).Entity;
            // The report row carries the sale price 42100, not the raw 42000.
            Assert.Equal(42100, report.NewPrice);
            Assert.Equal(1, new LablePriceService().GetById(Usd).Entity.StatusLable);
        }

        [Fact]
        public async Task InsertAsync_RefusesNonNumberRepeatSmallOunceChangeAndLargeJump()
        {
            var ounce = (int)CurrentLableId.IR_GOLD_OUNCE;
            // With a fluctuation of 1000, a move from 42000 to 43000 (a difference of 1000) is
            // refused, while 42999 (a difference of 999) is accepted further down.
            new LablePriceService().Edite(new LablePrice { Id = Usd, FaName = "دلار", PriceFluctuation = 1000 });
            await prices.InsertAsync(Usd, "42000", "test", null);
            await prices.InsertAsync(ounce, "2650.10", "test", null);

            // The non-numeric message has the raw input appended to it, and "NaN" is refused like
            // any other non-numeric text.
            Assert.Equal("قیمت به صورتی عددی وارد کنید" + "abc", (await prices.InsertAsync(Usd, "abc", "test", null)).Message);
            Assert.Equal("قیمت به صورتی عددی وارد کنید" + "NaN", (await prices.InsertAsync(Usd, "NaN", "test", null)).Message);
            Assert.Equal("قیمت تکراری میباشد.", (await prices.InsertAsync(Usd, "42000", "test", null)).Message);
            Assert.Equal("اختلاف قیمت زیاد میباشد.", (await prices.InsertAsync(Usd, "43000", "test", null)).Message);
            // The gold ounce needs a move of more than 0.20. 2650.10 to 2650.25 is 0.15 and is
            // refused. The refused value is not stored, so 2650.40 is compared with 2650.10 (a
            // move of 0.30) and passes.
            Assert.Equal("قیمت باید بیش از 0.20 واحد تغییر داشته باشد.", (await prices.InsertAsync(ounce, "2650.25", "test", null)).Message);
            Assert.True((await prices.InsertAsync(ounce, "2650.40", "test", null)).IsSuccess);
            Assert.True((await prices.InsertAsync(Usd, "42999", "test", null)).IsSuccess);
            // Only the four accepted inserts leave rows: 42000, 2650.10, 2650.40 and 42999.
            Assert.Equal(4, Base.CreateNewDX().PriceGolds.Count());
        }

        [Fact]
        public async Task GetPricesForApi_ShowsDirectionDiffPercentMaxAndMin()
        {
            await prices.InsertAsync(Usd, "100", "test", null);
            await prices.InsertAsync(Usd, "110", "test", null);
            await prices.InsertAsync((int)CurrentLableId.IR_GOLD_OUNCE, "2650.10", "test", null);
            await prices.InsertAsync((int)CurrentLableId.IR_GOLD_OUNCE, "2650.40", "test", null);

            var board = prices.GetPricesForApi().Entity;
            var usd = board.Single(m => m.slug == "USD");
            // The ounce diff is 2650.40 - 2650.10 = 0.3.
            Assert.Equal("0.3", board.Single(m => m.slug == "IR_GOLD_OUNCE").diff);

            // USD moving from 100 to 110 gives direction up, diff 10 and percent 10/100*100 = 10,
            // with max 110 and min 100.
            Assert.Equal(new[] { "110", "100", "up", "10", "10", "110", "100" }, new[] { usd.price, usd.pre_price, usd.direction, usd.diff, usd.diff_percent, usd.max, usd.min });
        }
    
        [Fact]
        public void InsertListCalcAbshode_RecordsEachLableWithItsChange()
        {
            // Only Mesghal gets a sale change, so its sale becomes 100+10=110. MesghalFardaAbshode
            // keeps 200 for its price, sale and buy.
            new LablePriceService().SetChangePrice((int)CurrentLableId.Mesghal, 10);

            var answer = prices.InsertListCalcAbshode(new Dictionary<int, double> { { (int)CurrentLableId.Mesghal, 100 }, { (int)CurrentLableId.MesghalFardaAbshode, 200 } }, "calc");

            Assert.True(answer.IsSuccess);
            var stored = Base.CreateNewDX().PriceGolds.OrderBy(m => m.LableId).ToList();
            Assert.Equal(new double?[] { 100, 110, 200, 200, 200 }, new[] { stored[0].PriceNum, stored[0].SalePriceNum, stored[1].PriceNum, stored[1].SalePriceNum, stored[1].BuyPriceNum });
        }

        [Fact]
        public async Task GetPricesForApiTv_ReadsTheReportRows()
        {
            await prices.InsertAsync(Usd, "4200", "test", null);
            await prices.InsertAsync(Usd, "4100", "test", null);

            var usd = (await prices.GetPricesForApiTv()).Entity.Single();

            // The TV board reports ten times the inserted values: the last price 4100 shows as
            // 41000, with max 42000 and min 41000, and the fall gives direction down.
            Assert.Equal(new[] { "USD", "41000", "42000", "41000", "down" }, new[] { usd.slug, usd.price, usd.max, usd.min, usd.direction });
        }

        [Fact]
        public void RemoveExtraPrices_KeepsFirstLastMaxAndMin()
        {
            // For this day the first is 100, the last 110, the max 150 and the min 90, so only 120
            // and 130 are removable.
            AddDayPrices(100, 150, 120, 130, 90, 110);

            var answer = prices.RemoveExtraPrices(Day.MiladiToShamsi(), Usd, true);

            Assert.Equal("2 item deleted.", answer.Message);
            Assert.Equal(new double?[] { 90, 100, 110, 150 }, Base.CreateNewDX().PriceGolds.Select(m => m.PriceNum).OrderBy(m => m).ToList());
        }

        [Fact]
        public void RemoveExtraPrices_WithoutTheFlagOrWithFewerThanFivePrices_DeletesNothing()
        {
            // Five prices leave 120 and 130 removable, as the dry-run report states.
            AddDayPrices(100, 150, 120, 130, 90);

            // Without the flag the call only reports: IsSuccess is false and nothing is deleted.
            var report = prices.RemoveExtraPrices(Day.MiladiToShamsi(), Usd);
            Assert.False(report.IsSuccess);
            Assert.StartsWith("All Items: 5\r\nItems For Remove: 2\r\n", report.Message);
            Assert.True(prices.RemoveExtraPrices(Day.MiladiToShamsi(), Usd, true).IsSuccess);
            // After the flagged run three prices remain, which is too few, so a second run finds
            // nothing to remove and the three rows stay.
            Assert.Equal("Item Not Found For This Lable.", prices.RemoveExtraPrices(Day.MiladiToShamsi(), Usd, true).Message);
            Assert.Equal(3, Base.CreateNewDX().PriceGolds.Count());
        }

        [Fact]
        public void GetPaginationPrice_PagesTheDaysPricesNewestFirst()
        {
            AddDayPrices(100, 110, 120);
            // This price falls on the next day and must not appear in Day's pages.
            ReportTests.AddPrice(Usd, 130, Day.AddDays(1));

            var page = prices.GetPaginationPrice(Usd, Day, 2, 2).Entity;

            // Newest first with two per page puts 120 and 110 on page one and 100 on page two, so
            // there are two page numbers.
            Assert.Equal(new[] { 100.0 }, page.Items.Select(m => m.NewPrice));
            Assert.Equal(new[] { "1", "2" }, page.PageSizeNumbers.Select(m => m.Text));
        }

        [Fact]
        public void Delete_RemovesOnePrice()
        {
            AddDayPrices(100, 110);
            var id = Base.CreateNewDX().PriceGolds.First().Id;

            Assert.True(prices.Delete(id).IsSuccess);
            // Deleting the same id again returns the not-found message instead of throwing.
            Assert.Equal("آیتمی یافت نشد.", prices.Delete(id).Message);
            Assert.Equal(1, Base.CreateNewDX().PriceGolds.Count());
        }

        [Fact]
        public void GetReportPriceInDate_GivesThePricesBetweenTheHours()
        {
            AddDayPrices(100, 110, 120, 130);

            var points = prices.GetReportPriceInDate(Usd, Day, 10, 11).Entity;

            // The 10-to-11 window includes both ends, so the 10:00 and 11:00 prices (110 and 120)
            // are returned.
            Assert.Equal(new[] { 110.0, 120.0 }, points.Select(m => m.Price));
        }
    }
}
