using ApplicationLayer.City;
using DomainLayer;
using Xunit;

namespace Tests
{
    public class StoreTests : DatabaseTest
    {
        [Fact]
        public void GetCityById_ReadsTheCitysName()
        {
            var dx = Base.CreateNewDX();
            dx.Cities.InsertOnSubmit(new City { Id = 2, FaName = "تهران" });
            dx.SubmitChanges();

            Assert.Equal("یزد", new CityService().GetCityById(1).Entity);
            Assert.Equal("تهران", new CityService().GetCityById(2).Entity);
        }
    }
}
