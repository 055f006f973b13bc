using System.Linq;
using System.Threading.Tasks;
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer.Enums;
using Xunit;

namespace Tests
{
    public class PriceServiceTests : DatabaseTest
    {
        private const int Usd = (int)CurrentLableId.USD;
        private readonly PriceService prices = new PriceService();

        [Fact]
        public async Task InsertAsync_StoresPriceWithLableChanges_RefreshesReport_MarksLableActive()
        {
            new LablePriceService().Edite(new LablePrice { Id = Usd, FaName = "دلار", PriceChanges = 100, PriceChangesBuy = -50 });

            var answer = await prices.InsertAsync(Usd, "42000", "test", null);

            Assert.True(answer.IsSuccess, answer.Message);
            var stored = Base.CreateNewDX().PriceGolds.Single();
            Assert.Equal(new double?[] { 42000, 42100, 42050 }, new[] { stored.PriceNum, stored.SalePriceNum, stored.BuyPriceNum });
            var report = new ReportLablePriceService().GetReportLablePriceByLableId(Usd, null).Entity;
            Assert.Equal(42100, report.NewPrice);
            Assert.Equal(1, new LablePriceService().GetById(Usd).Entity.StatusLable);
        }

        [Fact]
        public async Task InsertAsync_RefusesNonNumberRepeatSmallOunceChangeAndLargeJump()
        {
            var ounce = (int)CurrentLableId.IR_GOLD_OUNCE;
            new LablePriceService().Edite(new LablePrice { Id = Usd, FaName = "دلار", PriceFluctuation = 1000 });
            await prices.InsertAsync(Usd, "42000", "test", null);
            await prices.InsertAsync(ounce, "2650.10", "test", null);

            Assert.Equal("قیمت به صورتی عددی وارد کنید" + "abc", (await prices.InsertAsync(Usd, "abc", "test", null)).Message);
            Assert.Equal("قیمت تکراری میباشد.", (await prices.InsertAsync(Usd, "42000", "test", null)).Message);
            Assert.Equal("اختلاف قیمت زیاد میباشد.", (await prices.InsertAsync(Usd, "43000", "test", null)).Message);
            Assert.Equal("قیمت باید بیش از 0.20 واحد تغییر داشته باشد.", (await prices.InsertAsync(ounce, "2650.25", "test", null)).Message);
            Assert.True((await prices.InsertAsync(ounce, "2650.40", "test", null)).IsSuccess);
            Assert.True((await prices.InsertAsync(Usd, "42999", "test", null)).IsSuccess);
            Assert.Equal(4, Base.CreateNewDX().PriceGolds.Count());
        }

        [Fact]
        public async Task GetPricesForApi_ShowsDirectionDiffPercentMaxAndMin()
        {
            await prices.InsertAsync(Usd, "100", "test", null);
            await prices.InsertAsync(Usd, "110", "test", null);

            var usd = prices.GetPricesForApi().Entity.Single(m => m.slug == "USD");

            Assert.Equal(new[] { "110", "100", "up", "10", "10", "110", "100" }, new[] { usd.price, usd.pre_price, usd.direction, usd.diff, usd.diff_percent, usd.max, usd.min });
        }
    }
}
