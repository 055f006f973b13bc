/*
 * Exercises ChannelService on a fresh database. It covers registering channels and finding them by
 * id, user name, chat id, store and panel user, and the per-label price change rows of a channel.
 * It also covers the rules for whether a channel may be sent messages, and the two tables of sent
 * message ids. AddChannel inserts a channel and reads it back by user name, so tests hold the
 * stored row with its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationLayer;
using ApplicationLayer.UserPanelSrvice;
using DomainLayer;
using Xunit;

namespace Tests
{
    public class ChannelTests : DatabaseTest
    {
        private readonly ChannelService channels = new ChannelService();

        private Channel AddChannel(string userName, int? storeId = null)
        {
            // ChatId is "-100" plus the length of the user name, so "coin5" gets "-1005", the
            // value later passed to GetByChatId.
            channels.Insert(new Channel { Name = userName, UserName = userName, ChatId = "-100" + userName.Length, Status = "Administrator", CanPostMessages = true, SendPrice = true, StoreId = storeId });
            return channels.GetByUserName(userName).Entity;
        }

        [Fact]
        public void Channels_RegisterUpdateAndFind()
        {
            var gold = AddChannel("gold", 1);
            var coin = AddChannel("coin5");
            // Grants panel user 7 access to the coin channel, which GetAllChannelUserPanel(7)
            // reads back below.
            new UserPanelService().InsertOUpdatePermissionChannelUserPanel(new[] { coin.Id }, 7);
            coin.Name = "سکه";

            Assert.True(channels.Update(coin).IsSuccess);
            // The stored gold channel has SendPrice false although it was inserted with true, and
            // the test expects exactly that.
            Assert.False(gold.SendPrice);
            Assert.Equal("سکه", channels.GetByChatId("-1005").Name);
            Assert.Equal("gold", channels.GetById(gold.Id).UserName);
            // GetAll lists the coin channel, added second, before gold.
            Assert.Equal(new[] { "سکه", "gold" }, channels.GetAll().Entity.Select(m => m.Name));
            Assert.Equal("gold", channels.GetAllChannelStore(1).Entity.Single().Name);
            Assert.Equal("سکه", channels.GetAllChannelUserPanel(7).Entity.Single().Name);
            Assert.False(channels.GetByUserName("none").IsSuccess);
        }

        [Fact]
        public void ChangeChannelPrice_PerLable_AndReplacingTheLableList()
        {
            var channel = AddChannel("gold");
            channels.InsertOrUpdateChangeChannelPrice(channel.Id, 1, 10, 20, false);
            // A second call for the same channel and label edits the existing row instead of
            // adding one, replacing 10, 20, false with 30, 40, true.
            Assert.Equal("Edited", channels.InsertOrUpdateChangeChannelPrice(channel.Id, 1, 30, 40, true).Message);
            channels.InsertOrUpdateChangeChannelPrice(channel.Id, 2, 10, 20, false);

            // Replacing the label list with 1 and 3 drops label 2, adds label 3 and keeps label 1
            // with its edited values, as the next three checks show.
            Assert.True(channels.InsertOrUpdateChangeChannelPrice_Channel(channel.Id, new List<int> { 1, 3 }).IsSuccess);

            Assert.Equal(new[] { 1, 3 }, Base.CreateNewDX().ChangePriceChannels.Select(m => m.LableId).OrderBy(m => m));
            var kept = channels.GetChangeChannelPrice_ByChannelIdLableId(channel.Id, 1);
            Assert.Equal(new object[] { 30, 40, true }, new object[] { kept.ChangePriceBuy, kept.ChangePriceSale, kept.BothPrice });
            Assert.Null(channels.GetChangeChannelPrice_ByChannelIdLableId(channel.Id, 2));
        }

        [Fact]
        public void IsPermisionToSendMessaeg_NeedsAdministratorThatCanPostAndNotExpiredWhenDateIsOn()
        {
            var expired = DateTime.Now.AddDays(-1);
            // Each call inserts a channel under a fresh Guid user name so rows never clash, then
            // asks whether that channel may be sent messages.
            Func<string, bool?, DateTime?, bool?, bool> allowed = (status, canPost, validUntil, dateIsOn) =>
            {
                var name = Guid.NewGuid().ToString();
                channels.Insert(new Channel { UserName = name, Status = status, CanPostMessages = canPost, ValidUntilDate = validUntil, EnableValidUntilDate = dateIsOn });
                return channels.IsPermisionToSendMessaeg(channels.GetByUserName(name).Entity.Id);
            };

            Assert.True(allowed("Administrator", true, null, null));
            Assert.False(allowed("Member", true, null, null));
            Assert.False(allowed("Administrator", false, null, null));
            Assert.False(allowed("Administrator", null, null, null));
            // An expired ValidUntilDate refuses only when EnableValidUntilDate is true. A date set
            // to the moment of insert still passes, and an unknown channel id gives false.
            Assert.False(allowed("Administrator", true, expired, true));
            Assert.True(allowed("Administrator", true, expired, false));
            Assert.True(allowed("Administrator", true, DateTime.Now, true));
            Assert.False(channels.IsPermisionToSendMessaeg(999));
        }

        [Fact]
        public void LastMessageIdChannel_SaveUpdateReadListDelete()
        {
            channels.InsertOrUpdateLastMessageIdChannel(new LastMessageIdChannel { ChannelId = 1, LableId = 2, MessageId = 10, DateTime = DateTime.Now });
            // A second save for the same channel and label updates that row, so channel 1 ends
            // with two rows, one per label.
            Assert.Equal("Updated", channels.InsertOrUpdateLastMessageIdChannel(new LastMessageIdChannel { ChannelId = 1, LableId = 2, MessageId = 11, DateTime = DateTime.Now }).Message);
            channels.InsertOrUpdateLastMessageIdChannel(new LastMessageIdChannel { ChannelId = 1, LableId = 3, MessageId = 12, DateTime = DateTime.Now });

            var last = channels.GetLastMessageIdChannel(1, 2).Entity;
            Assert.Equal(11, last.MessageId);
            Assert.Equal(2, channels.GetLastMessageIdChannelsByChannelId(1).Entity.Count);
            Assert.True(channels.DeleteLastMessageIdChannel(last.Id).IsSuccess);
            Assert.False(channels.GetLastMessageIdChannel(1, 2).IsSuccess);
            // Deleting a row that is already gone reports "Not Found" instead of succeeding.
            Assert.Equal("Not Found", channels.DeleteLastMessageIdChannel(last.Id).Message);
        }

        [Fact]
        public void MessagesNotEdited_AddListFirstByIdDelete()
        {
            Assert.False(channels.Last_LastMessageIdChannelNotEdite().IsSuccess);
            channels.InsertLastMessageIdChannelNotEdite(new LastMessageIdChannelNotEdited { ChannelId = 1, MessageId = 10 });
            channels.InsertLastMessageIdChannelNotEdite(new LastMessageIdChannelNotEdited { ChannelId = 1, MessageId = 11 });

            Assert.Equal(2, channels.ListLastMessageIdChannelNotEdite().Entity.Count);
            // Last_LastMessageIdChannelNotEdite gives the row with MessageId 10, the first one
            // inserted. On an empty table it fails, as checked above.
            Assert.Equal(10, channels.Last_LastMessageIdChannelNotEdite().Entity.MessageId);
            Assert.Equal(11, channels.GetById_LastMessageIdChannelNotEdite(2).Entity.MessageId);
            // The row ids are 1 and 2 because the database is fresh, so deleting id 1 leaves only
            // MessageId 11.
            Assert.Equal("deleted", channels.Delete_LastMessageIdChannelNotEdite(1).Message);
            Assert.Equal(11, channels.ListLastMessageIdChannelNotEdite().Entity.Single().MessageId);
        }
    }
}
