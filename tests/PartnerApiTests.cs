using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ApplicationLayer;
using InfrastructureLayer.Enums;
using InfrastructureLayer.Services;
using InfrastructureLayer.ViewModels.AlvoraApi;
using Newtonsoft.Json;
using Stubs;
using Xunit;

namespace Tests
{
    public class PartnerApiTests : DatabaseTest, IDisposable
    {
        private readonly PartnerApiStandIn partner = new PartnerApiStandIn("http://127.0.0.1:50321/");
        private readonly PriceService prices = new PriceService();

        public void Dispose() => partner.Dispose();

        [Fact]
        public void SendPriceToApiAlvoraPrice_SendsThePartnersNameAndPrice()
        {
            Assert.True(prices.SendPriceToApiAlvoraPrice((int)CurrentLableId.Sekeb, "123000").IsSuccess);

            // The Sekeb label goes out under the partner name "sekeh" as a one-item list, with the
            // price text unchanged.
            var sent = JsonConvert.DeserializeObject<List<ApiAlvoRaPriceModel>>(partner.Requests.Single(m => m.Path == "/api/AlvoraPrice").Body).Single();
            Assert.Equal(new[] { "sekeh", "123000" }, new[] { sent.Name, sent.Price });
        }

        [Fact]
        public void SendPriceToApiPelraVan_SendsSaleAndBuy()
        {
            Assert.True(prices.SendPriceToApiPelraVan((int)CurrentLableId.Mesghal, "200", "190").IsSuccess);

            // The argument order is sale then buy, so 200 lands in SalePrice and 190 in BuyPrice.
            var sent = JsonConvert.DeserializeObject<List<ApiAlvoRaPriceModel>>(partner.Requests.Single(m => m.Path == "/api/v2/AntiGoldPrice/RequestList").Body).Single();
            Assert.Equal(new[] { "mesghal", "200", "190" }, new[] { sent.Name, sent.SalePrice, sent.BuyPrice });
        }

        [Fact]
        public async Task SendListPriceToApiTellebexAsync_SendsTheReportRowWithApiKey()
        {
            await prices.InsertAsync((int)CurrentLableId.USD, "100", "test", null);
            await prices.InsertAsync((int)CurrentLableId.USD, "90", "test", null);

            // The row sent takes the newest price, 90, as price and minimum, and the earlier 100
            // as maximum. Its direction is down since 90 is below 100, and the Api-Key header must
            // carry the configured key.
            Assert.True(prices.SendListPriceToApiTellebexAsync((int)CurrentLableId.USD).IsSuccess);

            var request = partner.Requests.Single(m => m.Path == "/webservice/price_update.php");
            var sent = JsonConvert.DeserializeObject<TellebexApi>(request.Body).entities.Single();
            Assert.Equal("YOUR_API_KEY", request.ApiKey);
            Assert.Equal(new object[] { "dollar", 90.0, 90.0, 100.0, "down" }, new object[] { sent.slug, sent.price, sent.min, sent.max, sent.direction });
        }

        [Fact]
        public async Task SendListPriceToApiTellebexAsync_SendsAsMesghalTheLableTheSettingNames()
        {
            new SettingService().SetValueForItem("send_abshode_to_tv", "mesghal_fardaei");
            await prices.InsertAsync((int)CurrentLableId.Mesghal, "100", "test", null);
            await prices.InsertAsync((int)CurrentLableId.MesghalFardaAbshode, "200", "test", null);

            // The setting names the farda label, so the Mesghal label is refused while
            // MesghalFardaAbshode is sent under the slug "mesghal". Single below shows that the
            // refused call posted nothing.
            Assert.Equal("This LableId Not Found.", prices.SendListPriceToApiTellebexAsync((int)CurrentLableId.Mesghal).Message);
            Assert.True(prices.SendListPriceToApiTellebexAsync((int)CurrentLableId.MesghalFardaAbshode).IsSuccess);

            var sent = JsonConvert.DeserializeObject<TellebexApi>(partner.Requests.Single().Body).entities.Single();
            Assert.Equal(new object[] { "mesghal", 200.0 }, new object[] { sent.slug, sent.price });
        }

        [Fact]
        public void SendPriceToApi_GoldTrading_SendsPriceWithItsDirectionAgainstTheLastSent()
        {
            var farda = (int)CurrentLableId.MesghalFardaAbshode;
            Assert.True(prices.SendPriceToApi_GoldTrading(farda, 100).IsSuccess);
            // The first send has no earlier price and gets the neutral marker; 110 after 100 gets
            // the up marker.
            Assert.True(prices.SendPriceToApi_GoldTrading(farda, 110).IsSuccess);

            var sent = partner.Requests.Select(m => JsonConvert.DeserializeObject<Req_GoldTrading_Api>(m.Body)).ToList();
            Assert.Equal(new[] { "🔸", "🔺" }, sent.Select(m => m.decoration));
            Assert.Equal(new[] { 100.0, 110.0 }, sent.Select(m => m.price));
            Assert.All(partner.Requests, m => Assert.Equal("/api/Post/SendPostByGlassKeyboard", m.Path));
        }

        [Fact]
        public void ALableNotSentOrWithoutReport_IsRefusedAndNothingReachesThePartners()
        {
            var usd = (int)CurrentLableId.USD;
            Assert.All(new[]
            {
                prices.SendPriceToApiAlvoraPrice(usd, "1"),
                prices.SendPriceToApiPelraVan(usd, "1", "1"),
                prices.SendListPriceToApiTellebexAsync(usd),
                prices.SendPriceToApi_GoldTrading(usd, 1)
            }, m => Assert.Equal("This LableId Should Not Sended.", m.Message));
            Assert.Empty(partner.Requests);
        }
    }
}
