/*
 * Tests store management. Creating a store gives it one store lable per lable, and updating,
 * listing and deleting stores cascades to their lables, API keys and channels. The tests also
 * cover store API tokens with expiry set from a Persian date, per-day API request logs, and city
 * name lookup. Stores take ids 1, 2 and so on in insert order, which the assertions rely on. City
 * 1 is expected to exist before any test adds cities.
 */
using System;
using System.Linq;
using ApplicationLayer;
using ApplicationLayer.City;
using ApplicationLayer.SroreService;
using DomainLayer;
using InfrastructureLayer.Enums;
using InfrastructureLayer.HelperClass;
using Xunit;

namespace Tests
{
    public class StoreTests : DatabaseTest
    {
        private readonly StoreService stores = new StoreService();
        private readonly StoreApiService storeApis = new StoreApiService();

        [Fact]
        public void InsertOrUpdate_AddsAStoreWithAStoreLablePerLableInOrder_AndEditsIt()
        {
            var dx = Base.CreateNewDX();
            // Giving USD order index 0 makes it sort ahead of lable id 1 in the store's lable
            // list.
            dx.LablePrices.Single(m => m.Id == (int)CurrentLableId.USD).OrderIndex = 0;
            dx.SubmitChanges();

            Assert.True(stores.InsertOrUpdate(new Store { FaName = "طلافروشی", CityId = 1 }).IsSuccess);
            // A non-zero Id edits the existing store instead of adding a new one, so the name
            // changes and the 39 lables are not duplicated.
            Assert.True(stores.InsertOrUpdate(new Store { Id = 1, FaName = "طلافروشی یزد", CityId = 1 }).IsSuccess);

            Assert.Equal("طلافروشی یزد", stores.GetById(1).Entity.FaName);
            var lables = stores.GetAllStoreLablePrice(1, null).Entity;
            Assert.Equal(39, lables.Count);
            Assert.Equal(new[] { (int)CurrentLableId.USD, 1 }, lables.Take(2).Select(m => m.LablePriceId));
            // There is no store 9 to edit, so the update fails.
            Assert.False(stores.InsertOrUpdate(new Store { Id = 9 }).IsSuccess);
        }

        [Fact]
        public void Delete_RemovesItsLablesAndApiKeys_AndUnlinksItsChannels()
        {
            stores.InsertOrUpdate(new Store { FaName = "طلافروشی", CityId = 1 });
            stores.InsertOrUpdate(new Store { FaName = "سکه", CityId = 1 });
            storeApis.Insert(new StoreApi { StoreId = 1, Token = "t1", ExpireDate = DateTime.Now });
            new ChannelService().Insert(new Channel { UserName = "gold", StoreId = 1 });

            Assert.True(stores.Delete(1).IsSuccess);

            var dx = Base.CreateNewDX();
            // Only store 2's lables remain after the delete.
            Assert.Equal(new[] { 2 }, dx.StoreLablePrices.Select(m => m.StoreId).Distinct());
            Assert.Empty(dx.StoreApis);
            // The channel is kept but unlinked: its StoreId becomes null.
            Assert.Null(dx.Channels.Single().StoreId);
            Assert.Equal("سکه", stores.GetAll().Entity.Single().FaName);
            Assert.False(stores.GetById(1).IsSuccess);
        }

        [Fact]
        public void StoreLables_ListAllOrShownEditAndGetOne()
        {
            stores.InsertOrUpdate(new Store { FaName = "طلافروشی", CityId = 1 });
            var usd = stores.GetHobabLablePriceStore(1, (int)CurrentLableId.USD);
            usd.CustomName = "دلار آزاد";
            usd.PriceChangesSale = 50;

            Assert.True(stores.UpdateLablePriceChange(usd).IsSuccess);
            var dx = Base.CreateNewDX();
            // Hides USD in the store panel directly through the context.
            dx.StoreLablePrices.Single(m => m.Id == usd.Id).ShowInStorePanel = false;
            dx.SubmitChanges();

            var edited = stores.GetHobabLablePriceStore(1, (int)CurrentLableId.USD);
            Assert.Equal(new object[] { "دلار آزاد", 50 }, new object[] { edited.CustomName, edited.PriceChangesSale });
            // Asking for shown lables returns 38 of the 39, and asking for hidden ones returns
            // only USD.
            Assert.Equal(38, stores.GetAllStoreLablePrice(1, true).Entity.Count);
            Assert.Equal(usd.Id, stores.GetAllStoreLablePrice(1, false).Entity.Single().Id);
        }

        [Fact]
        public void GetCityById_ReadsTheCitysName()
        {
            var dx = Base.CreateNewDX();
            dx.Cities.InsertOnSubmit(new City { Id = 2, FaName = "تهران" });
            dx.SubmitChanges();

            Assert.Equal("یزد", new CityService().GetCityById(1).Entity);
            Assert.Equal("تهران", new CityService().GetCityById(2).Entity);
            Assert.False(new CityService().GetCityById(3).IsSuccess);
        }

        [Fact]
        public void StoreApis_AddFindAndSetExpiryFromAPersianDate()
        {
            storeApis.Insert(new StoreApi { StoreId = 1, Token = "t1", ExpireDate = DateTime.Now });
            storeApis.Insert(new StoreApi { StoreId = 1, Token = "t2", ExpireDate = DateTime.Now });

            Assert.True(storeApis.UpdateExpDate(1, "1405/01/01").IsSuccess);

            // The Persian date 1405/01/01 is stored as 21 March 2026.
            Assert.Equal(new DateTime(2026, 3, 21), storeApis.GetInfoStoreApiById(1).Entity.ExpireDate);
            Assert.Equal(2, storeApis.GetByToken("t2").Id);
            Assert.Equal(2, storeApis.GetAllStoreApis(1).Entity.Count);
            // Store 2 has no tokens, so listing fails instead of returning an empty list.
            Assert.False(storeApis.GetAllStoreApis(2).IsSuccess);
            // No record matches 9, so the expiry update fails.
            Assert.False(storeApis.UpdateExpDate(9, "1405/01/01").IsSuccess);
        }

        [Fact]
        public void InsertOrUpdateStoreApiLog_CountsTheDaysRequestsAndKeepsEachIpOnce()
        {
            // Three calls from two IPs on the same day all go to one log row.
            storeApis.InsertOrUpdateStoreApiLog(1, "127.0.0.1");
            storeApis.InsertOrUpdateStoreApiLog(1, "127.0.0.2");
            storeApis.InsertOrUpdateStoreApiLog(1, "127.0.0.1");

            var log = Base.CreateNewDX().StoreApiLogs.Single();
            Assert.Equal(3, log.NumberOfRequest);
            // The count includes the repeat request, but each IP is listed once in a JSON array in
            // first-seen order.
            Assert.Equal("[\"127.0.0.1\",\"127.0.0.2\"]", log.ClientIps);
            Assert.Equal(DateTime.Now.Date, log.Date);
        }
    }
}
