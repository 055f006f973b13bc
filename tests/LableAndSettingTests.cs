/*
 * Exercises the label, temporary old price, setting, price source, sticker, weekday and
 * notification services on a fresh database. Several checks rest on rows that schema.sql seeds:
 * the USD label, the default price source, the send_abshode_to_tv setting and the seven weekdays.
 * Other tests insert rows directly through a new data context and read them back through the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer.Enums;
using Xunit;

namespace Tests
{
    public class LableAndSettingTests : DatabaseTest
    {
        private const int Usd = (int)CurrentLableId.USD;
        private readonly LablePriceService lables = new LablePriceService();
        private readonly TempOldPriceService temps = new TempOldPriceService();

        [Fact]
        public void Edite_And_SetChangePrice_ChangeTheLable()
        {
            Assert.True(lables.Edite(new LablePrice { Id = Usd, FaName = "دلار آمریکا", PriceChanges = 5, PriceFluctuation = 300 }).IsSuccess);
            // SetChangePrice overwrites the PriceChanges value of 5 that Edite just set. The label
            // ends with 20, while the name and the fluctuation of 300 stay.
            Assert.True(lables.SetChangePrice(Usd, 20).IsSuccess);

            var usd = lables.GetById(Usd).Entity;
            Assert.Equal(new object[] { "دلار آمریکا", 20, 300 }, new object[] { usd.FaName, usd.PriceChanges, usd.PriceFluctuation });
            Assert.False(lables.Edite(new LablePrice { Id = 999 }).IsSuccess);
        }

        [Fact]
        public void GetAll_And_GetByListId_ReadLablesInOrder()
        {
            var dx = Base.CreateNewDX();
            // Writing OrderIndex 0 straight to the table moves USD to the front of GetAll, with
            // label id 1 next.
            dx.LablePrices.Single(m => m.Id == Usd).OrderIndex = 0;
            dx.SubmitChanges();
            var eur = (int)CurrentLableId.EUR;

            Assert.Equal(new[] { Usd, 1 }, lables.GetAll().Entity.Take(2).Select(m => m.Id));
            // The unknown id 999 is dropped, and the rest come back as EUR, USD, 1.
            Assert.Equal(new[] { eur, Usd, 1 }, lables.GetByListId(new List<int> { eur, Usd, 999, 1 }).Entity.Select(m => m.Id));
            Assert.False(lables.GetById(999).IsSuccess);
        }

        [Fact]
        public async Task SetStatus_And_SetStatusForAll_SetTheLablesStatus()
        {
            // All labels get status 2, then USD alone gets 1, so exactly the two values 1 and 2
            // remain.
            await lables.SetStatusForAll(2);
            await lables.SetStatus(Usd, 1);

            Assert.Equal(new[] { 1, 2 }, lables.GetAll().Entity.Select(m => m.StatusLable).Distinct().OrderBy(m => m));
            Assert.Equal(1, lables.GetById(Usd).Entity.StatusLable);
        }

        [Fact]
        public void PriceSources_DefaultByIdAndAll()
        {
            Assert.Equal(1, PriceSourceService.GetDefaultPriceSource().ID);
            Assert.Equal("پیش فرض", PriceSourceService.GetPriceSourceById(1).Name);
            // An unknown source id gives null, not a failed result.
            Assert.Null(PriceSourceService.GetPriceSourceById(2));
            Assert.True(new PriceSourceService().GetAllPriceSources().Single().IsDefault);
        }

        [Fact]
        public void TempOldPrice_KeepsOnePricePerLableAndCategory_AndClears()
        {
            temps.InsertOrUpdate(new TempOldPrice { LableId = Usd, Category = "tv", Price = "100", PriceNum = 100 });
            // This row has the same label and category as the one before, so that row is updated
            // to 110 and keeps its id. A new category adds a second row, hence the order 110, 90.
            temps.InsertOrUpdate(new TempOldPrice { LableId = Usd, Category = "tv", Price = "110", PriceNum = 110 });
            temps.InsertOrUpdate(new TempOldPrice { LableId = Usd, Category = "bot", Price = "90", PriceNum = 90 });

            Assert.Equal(new[] { "110", "90" }, Base.CreateNewDX().TempOldPrices.OrderBy(m => m.Id).Select(m => m.Price));
            Assert.True(temps.ClearTemp().IsSuccess);
            Assert.Empty(Base.CreateNewDX().TempOldPrices);
        }

        [Fact]
        public void GetDirectionPrice_UpDownEqualAndNoKeptPrice()
        {
            temps.InsertOrUpdate(new TempOldPrice { LableId = Usd, Category = "tv", Price = "100", PriceNum = 100 });

            // Against the kept price of 100 for tv, 101 is up, 99 is down and 100 is equal.
            Assert.Equal(new[] { "up", "down", "equal" }, new[] { 101.0, 99, 100 }.Select(m => temps.GetDirectionPrice(Usd, m, "tv").Entity));
            var none = temps.GetDirectionPrice(Usd, 100, "bot");
            // With no kept price for the category the call fails, but it still carries "equal".
            Assert.False(none.IsSuccess);
            Assert.Equal("equal", none.Entity);
        }

        [Fact]
        public void GetDisputPriceTempAndNewPrice_GivesTheDifferenceOfTheNewestPrice()
        {
            temps.InsertOrUpdate(new TempOldPrice { LableId = Usd, Category = "tv", Price = "100", PriceNum = 100 });
            ReportTests.AddPrice(Usd, 130, DateTime.Now.AddMinutes(-2));
            ReportTests.AddPrice(Usd, 90, DateTime.Now.AddMinutes(-1));

            // The newest report price, 90, differs from the kept 100 by 10; the older 130 is not
            // used. A category with nothing kept gives 0.
            Assert.Equal(10, temps.GetDisputPriceTempAndNewPrice(Usd, "tv"));
            Assert.Equal(0, temps.GetDisputPriceTempAndNewPrice(Usd, "bot"));
        }

        [Fact]
        public void Settings_ReadAndSetANamedItem()
        {
            var settings = new SettingService();

            Assert.Equal("mesghal", settings.GetItemByName("send_abshode_to_tv"));
            // Setting an existing name succeeds and the new value is read back at once. An unknown
            // name is refused with a message and reads back as an empty string.
            Assert.True(settings.SetValueForItem("send_abshode_to_tv", "mesghal_pasfardaei").IsSuccess);
            Assert.Equal("mesghal_pasfardaei", settings.GetItemByName("send_abshode_to_tv"));
            Assert.Equal("⚠️ موردی یافت نشد.", settings.SetValueForItem("missing", "x").Message);
            Assert.Equal("", settings.GetItemByName("missing"));
        }

        [Fact]
        public void Stickers_ListAndGetOne()
        {
            var dx = Base.CreateNewDX();
            dx.StickerPhotos.InsertOnSubmit(new StickerPhoto { FileId = "CAACAgQ" });
            dx.SubmitChanges();

            Assert.Equal("CAACAgQ", new StickerService().GetAll().Entity.Single().FileId);
            // Id 1 exists because the table starts empty. GetById returns the entity itself rather
            // than a result wrapper.
            Assert.Equal("CAACAgQ", new StickerService().GetById(1).FileId);
        }

        [Fact]
        public void DayOfWeek_GetAllGivesTheSevenDays()
        {
            var days = new DayOfWeekService().GetAll();

            Assert.Equal(7, days.Count);
            // Checks the seeded Persian name of one weekday, found by its English name.
            Assert.Equal("جمعه", days.Single(m => m.EnName == "Friday").FaName);
        }

        [Fact]
        public void Notifications_HasUnreadAndListsReadOrUnreadWithPersianDates()
        {
            var notifications = new NotificationSrvice();
            Assert.False(notifications.HasNotifications());
            var dx = Base.CreateNewDX();
            // Adds one unread and one read notification, and HasNotifications turns true once the
            // unread row exists.
            dx.Notifications.InsertOnSubmit(new Notification { Title = "a", IsRead = false, DateTimeCreate = new DateTime(2026, 3, 21) });
            dx.Notifications.InsertOnSubmit(new Notification { Title = "b", IsRead = true, DateTimeCreate = new DateTime(2026, 3, 21) });
            dx.SubmitChanges();

            Assert.True(notifications.HasNotifications());
            var unread = notifications.GetNotifications().Single();
            // The creation date comes back in PersianDateTime as a Persian calendar date written
            // year/month/day.
            Assert.Equal(new[] { "a", "1405/01/01" }, new[] { unread.Title, unread.PersianDateTime });
            // Passing true lists read notifications instead of unread ones.
            Assert.Equal("b", notifications.GetNotifications(true).Single().Title);
        }
    }
}
