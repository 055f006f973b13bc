/*
 * Exercises PostFilterService on a fresh database: storing filters that map lines of a channel
 * message to label ids, and extracting prices from messages with them. Every filter comes from
 * NewFilter, whose saved channel text has a header line and two price lines. Extraction takes a
 * message only if it holds a filter text, drops the remove texts, and reports a changed channel
 * text as a notification.
 */
using System.Collections.Generic;
using System.Linq;
using ApplicationLayer;
using DomainLayer;
using InfrastructureLayer.Resource;
using InfrastructureLayer.ViewModels.PostFilter;
using Xunit;

namespace Tests
{
    public class PostFilterTests : DatabaseTest
    {
        private const string Saved = "قیمت امروز\nمثقال: 100 تومان\nسکه: 200 تومان";
        private readonly PostFilterService filters = new PostFilterService();

        private PostFilterViewModel NewFilter(string channel, bool isActive = true) => new PostFilterViewModel
        {
            Name = "فیلتر",
            TextChannel = Saved,
            UserNameChannel = channel,
            FilterTexts = new List<string> { "قیمت امروز" },
            RemoveTexts = new List<string> { "مثقال:", "سکه:", "تومان" },
            IndexLines_LableId = new List<IndexLine_LableId> { new IndexLine_LableId { IndexLine = 2, LableId = 19 }, new IndexLine_LableId { IndexLine = 1, LableId = 13, Plus = "000" } },
            IsActive = isActive
        };

        [Fact]
        public void PostFilters_AddEditFindListAndDelete()
        {
            filters.Insert(NewFilter("gold"));
            filters.Insert(NewFilter("coin", false));
            var edited = NewFilter("gold");
            edited.Id = 1;
            edited.Name = "فیلتر طلا";

            Assert.Equal(MessageResource.SuccessEdit, filters.Edite(edited).Message);
            Assert.Equal("فیلتر طلا", filters.GetById(1).Entity.Name);
            // GetByUserNameChannel keeps the given order, so index 1 is label 13, while GetList
            // sorts the lines as 1, 2.
            Assert.Equal(13, filters.GetByUserNameChannel("gold").Entity.IndexLines_LableId[1].LableId);
            // Inactive filters are still found by channel name.
            Assert.Single(filters.GetListByUserNameChannel("coin").Entity);
            Assert.Equal(new[] { 1, 2 }, filters.GetList().Entity.Single(m => m.Id == 1).IndexLines_LableId.Select(m => m.IndexLine));
            Assert.Equal("coin", filters.GetList(IsActive: false).Entity.Single().UserNameChannel);
            Assert.Equal(MessageResource.SeccessDelete, filters.Delete(2).Message);
            Assert.Equal(MessageResource.NotFount, filters.GetById(2).Message);
        }

        [Fact]
        public void ExtractPrices_MapsLinesToLablesDroppingRemoveTextsAndAppendingPlus()
        {
            filters.Insert(NewFilter("gold"));
            var message = "قیمت امروز\r\nمثقال: 150 تومان\r\nسکه: 250 تومان";

            foreach (var extracted in new[] { filters.ExpractPriceInChannelMessage("gold", message), filters.ExtractPriceInChannelMessageById(1, message) })
            {
                Assert.Equal(new[] { "13=150000", "19=250" }, extracted.Entity.Select(m => m.Key + "=" + m.Value));
            }
            // The message keeps the saved shape, so no notification is raised.
            Assert.False(new NotificationSrvice().HasNotifications());
        }

        [Fact]
        public void ExtractPrices_RefusesAMessageWithoutTheFilterTexts()
        {
            filters.Insert(NewFilter("gold"));

            Assert.Equal("متن شامل هیچیک از کلمات فیلتر نمیباشد.", filters.ExpractPriceInChannelMessage("gold", "مثقال: 150").Message);
            Assert.Equal(MessageResource.NotFount, filters.ExpractPriceInChannelMessage("coin", Saved).Message);
            Assert.False(filters.ExtractPriceInChannelMessageById(1, "مثقال: 150").IsSuccess);
        }

        [Fact]
        public void ExtractPrices_AChangedChannelTextRaisesOneUnreadNotification()
        {
            filters.Insert(NewFilter("gold"));
            var changed = "قیمت امروز\nآبشده: 150 تومان\nسکه: 250 تومان";

            Assert.True(filters.ExpractPriceInChannelMessage("gold", changed).IsSuccess);
            filters.ExtractPriceInChannelMessageById(1, changed);

            var notification = Base.CreateNewDX().Notifications.Single();
            // Changing the wording of the mesghal line still extracts, but adds one unread
            // notification titled with the channel name. The second extraction adds none.
            Assert.Equal(new object[] { "gold", false, ErrorCodeNotification.ChannelTextIsChanged }, new object[] { notification.Title, notification.IsRead, notification.ErrorCode });
        }
    }
}
