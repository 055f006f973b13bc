/*
 * Gives one LINQ to SQL table per mapped entity class, over a connection that the caller supplies;
 * Base.CreateNewDX builds it from configuration. Queries against these properties are translated
 * to SQL and run on the connection. Inserts, edits and deletes tracked through them are written
 * only when SubmitChanges is called on the same context.
 */
using System.Data;
using System.Data.Linq;

namespace DomainLayer
{
    public class DbDataContext : DataContext
    {
        /// <summary>
        /// The connection is handed to DataContext as is. If it is closed, LINQ to SQL opens it
        /// around each query or SubmitChanges and closes it again afterwards.
        /// </summary>
        public DbDataContext(IDbConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Each property calls GetTable on every access, but DataContext keeps one Table&lt;T&gt;
        /// per entity type. Repeated reads therefore return the same table and the same pending
        /// changes.
        /// </summary>
        public Table<AlarmPost> AlarmPosts => GetTable<AlarmPost>();
        public Table<AlarmPostDay> AlarmPostDays => GetTable<AlarmPostDay>();
        public Table<AlarmToday> AlarmTodays => GetTable<AlarmToday>();
        public Table<ChangePriceChannel> ChangePriceChannels => GetTable<ChangePriceChannel>();
        public Table<Channel> Channels => GetTable<Channel>();
        public Table<ChannelPost> ChannelPosts => GetTable<ChannelPost>();
        public Table<ChannelPostLablePrice> ChannelPostLablePrices => GetTable<ChannelPostLablePrice>();
        public Table<City> Cities => GetTable<City>();
        /// <summary>
        /// This is DomainLayer.DayOfWeek. This file has no using System, so no other DayOfWeek is
        /// in scope.
        /// </summary>
        public Table<DayOfWeek> DayOfWeeks => GetTable<DayOfWeek>();
        public Table<Item> Items => GetTable<Item>();
        public Table<LablePrice> LablePrices => GetTable<LablePrice>();
        public Table<LastMessageIdChannel> LastMessageIdChannels => GetTable<LastMessageIdChannel>();
        public Table<LastMessageIdChannelNotEdited> LastMessageIdChannelNotEditeds => GetTable<LastMessageIdChannelNotEdited>();
        public Table<Notification> Notifications => GetTable<Notification>();
        public Table<PermissionPanel> PermissionPanels => GetTable<PermissionPanel>();
        public Table<PermissionUserPanel> PermissionUserPanels => GetTable<PermissionUserPanel>();
        public Table<PostFilter> PostFilters => GetTable<PostFilter>();
        public Table<PriceGold> PriceGolds => GetTable<PriceGold>();
        public Table<PriceSource> PriceSources => GetTable<PriceSource>();
        public Table<ReportLablePrice> ReportLablePrices => GetTable<ReportLablePrice>();
        public Table<StateSite_OP> StateSite_OPs => GetTable<StateSite_OP>();
        public Table<StickerPhoto> StickerPhotos => GetTable<StickerPhoto>();
        public Table<StoreApi> StoreApis => GetTable<StoreApi>();
        public Table<StoreApiLog> StoreApiLogs => GetTable<StoreApiLog>();
        public Table<Store> Stores => GetTable<Store>();
        public Table<StoreLablePrice> StoreLablePrices => GetTable<StoreLablePrice>();
        public Table<TempOldPrice> TempOldPrices => GetTable<TempOldPrice>();
        public Table<User_OP> User_OPs => GetTable<User_OP>();
        public Table<UserPanel> UserPanels => GetTable<UserPanel>();
        public Table<UserPanelChannel> UserPanelChannels => GetTable<UserPanelChannel>();
    }
}
