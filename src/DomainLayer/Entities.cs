/*
 * LINQ to SQL attribute mappings for the tables exposed by DbDataContext. A [Table] with no name
 * maps to the table named after the class, and a [Column] with no name maps to the column named
 * after the property. Renaming a class or property therefore changes the SQL it sends. AlarmPost,
 * AlarmPostDay, ChannelPost, ChannelPostLablePrice, UserPanel and UserPanelChannel declare
 * associations, held in EntityRef and EntitySet fields. Every other class is a flat row, so a link
 * such as StoreLablePrice.StoreId is a plain column that queries must join by hand.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace DomainLayer
{
    /// <summary>
    /// Parent of AlarmPostDay rows, which point to it through AlarmPostDay.AlarmPostId. It is also
    /// the child of a ChannelPost through ChannelPostId.
    /// </summary>
    [Table]
    public class AlarmPost
    {
        /// <summary>
        /// The association's Storage names this field, so LINQ to SQL writes its deferred loader
        /// here directly instead of calling the ChannelPost setter. For an entity fetched by a
        /// context, the first read of ChannelPost then queries the parent row.
        /// </summary>
        private EntityRef<ChannelPost> _ChannelPost;
        private EntitySet<AlarmPostDay> _AlarmPostDays;
        public AlarmPost()
        {
            // The add callback runs whenever a day enters AlarmPostDays and points that day's
            // AlarmPost back at this object. The null remove callback leaves a removed day's
            // reference as it was.
            _AlarmPostDays = new EntitySet<AlarmPostDay>(m => m.AlarmPost = this, null);
        }
        /// <summary>
        /// The database fills this on insert, and LINQ to SQL reads it back into the object after
        /// SubmitChanges. Any value set before the insert is not sent.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int ChannelPostId { get; set; }
        [Column] public bool IsActive { get; set; }
        [Column] public int AlarmType { get; set; }
        [Column] public DateTime InDate { get; set; }
        [Column] public int CounterTimet { get; set; }
        [Column] public int StartCounterTime { get; set; }
        [Column] public int EndCounterTime { get; set; }
        [Column] public int RepeatMinute { get; set; }
        /// <summary>
        /// IsForeignKey marks this side as holding the key: ChannelPostId must equal some
        /// ChannelPost.Id. The setter only stores the object in the EntityRef; it does not write
        /// ChannelPostId itself.
        /// </summary>
        [Association(Storage = "_ChannelPost", ThisKey = "ChannelPostId", OtherKey = "Id", IsForeignKey = true)]
        public ChannelPost ChannelPost { get { return _ChannelPost.Entity; } set { _ChannelPost.Entity = value; } }
        /// <summary>
        /// Assigning this property copies the given items into the existing set through Assign
        /// instead of replacing the field.
        /// </summary>
        [Association(Storage = "_AlarmPostDays", ThisKey = "Id", OtherKey = "AlarmPostId")]
        public EntitySet<AlarmPostDay> AlarmPostDays { get { return _AlarmPostDays; } set { _AlarmPostDays.Assign(value); } }
    }

    /// <summary>
    /// Link row joining one AlarmPost to one DayOfWeek through the two key columns.
    /// </summary>
    [Table]
    public class AlarmPostDay
    {
        private EntityRef<AlarmPost> _AlarmPost;
        private EntityRef<DayOfWeek> _DayOfWeek;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int AlarmPostId { get; set; }
        [Column] public int DayOfWeekId { get; set; }
        [Association(Storage = "_AlarmPost", ThisKey = "AlarmPostId", OtherKey = "Id", IsForeignKey = true)]
        public AlarmPost AlarmPost { get { return _AlarmPost.Entity; } set { _AlarmPost.Entity = value; } }
        /// <summary>
        /// DayOfWeek here resolves to DomainLayer.DayOfWeek, the mapped class, not
        /// System.DayOfWeek. A type in the enclosing namespace takes precedence over the using
        /// System directive.
        /// </summary>
        [Association(Storage = "_DayOfWeek", ThisKey = "DayOfWeekId", OtherKey = "Id", IsForeignKey = true)]
        public DayOfWeek DayOfWeek { get { return _DayOfWeek.Entity; } set { _DayOfWeek.Entity = value; } }
    }

    [Table]
    public class AlarmToday
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int AlarmPostId { get; set; }
        [Column] public int CounterTime { get; set; }
    }

    [Table]
    public class ChangePriceChannel
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int ChannelId { get; set; }
        [Column] public int LableId { get; set; }
        [Column] public int ChangePriceBuy { get; set; }
        [Column] public int ChangePriceSale { get; set; }
        [Column] public bool BothPrice { get; set; }
    }

    [Table]
    public class Channel
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string Name { get; set; }
        [Column] public string UserName { get; set; }
        [Column] public string ChatId { get; set; }
        [Column] public string Status { get; set; }
        /// <summary>
        /// Nullable columns such as this one may hold NULL. Non-nullable value columns such as
        /// SendPrice may not, because LINQ to SQL throws when it reads NULL into a non-nullable
        /// value type.
        /// </summary>
        [Column] public bool? CanPostMessages { get; set; }
        [Column] public bool SendPrice { get; set; }
        [Column] public DateTime? ValidUntilDate { get; set; }
        [Column] public bool? EnableValidUntilDate { get; set; }
        [Column] public string PermisionLableFroChange { get; set; }
        [Column] public int? StoreId { get; set; }
        [Column] public bool? Trade { get; set; }
        [Column] public string AddressBotTrade { get; set; }
    }

    [Table]
    public class ChannelPost
    {
        /// <summary>
        /// Built without callbacks, unlike the ChannelPostLablePrices set below. Adding an
        /// AlarmPost here therefore does not set that post's ChannelPost reference.
        /// </summary>
        private EntitySet<AlarmPost> _AlarmPosts = new EntitySet<AlarmPost>();
        private EntitySet<ChannelPostLablePrice> _ChannelPostLablePrices;
        public ChannelPost()
        {
            _ChannelPostLablePrices = new EntitySet<ChannelPostLablePrice>(m => m.ChannelPost = this, null);
        }
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int ChannelId { get; set; }
        [Column] public string Name { get; set; }
        [Column] public string Header { get; set; }
        [Column] public string Body { get; set; }
        [Column] public string Footer { get; set; }
        [Column] public int StartTimeOnlinePrice { get; set; }
        [Column] public int EndTimeOnlilePrice { get; set; }
        [Column] public string Days { get; set; }
        [Column] public int Type { get; set; }
        [Column] public bool IsActive { get; set; }
        [Association(Storage = "_AlarmPosts", ThisKey = "Id", OtherKey = "ChannelPostId")]
        public EntitySet<AlarmPost> AlarmPosts { get { return _AlarmPosts; } set { _AlarmPosts.Assign(value); } }
        [Association(Storage = "_ChannelPostLablePrices", ThisKey = "Id", OtherKey = "ChannelPostId")]
        public EntitySet<ChannelPostLablePrice> ChannelPostLablePrices { get { return _ChannelPostLablePrices; } set { _ChannelPostLablePrices.Assign(value); } }
    }

    [Table]
    public class ChannelPostLablePrice
    {
        private EntityRef<ChannelPost> _ChannelPost;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int ChannelPostId { get; set; }
        [Column] public int LablePriceId { get; set; }
        [Column] public int OrderIndex { get; set; }
        [Column] public bool BothPrice { get; set; }
        [Column] public bool BuyPrice { get; set; }
        [Column] public bool SalePrice { get; set; }
        [Association(Storage = "_ChannelPost", ThisKey = "ChannelPostId", OtherKey = "Id", IsForeignKey = true)]
        public ChannelPost ChannelPost { get { return _ChannelPost.Entity; } set { _ChannelPost.Entity = value; } }
    }

    [Table]
    public class City
    {
        /// <summary>
        /// This key is not generated by the database, so the caller must supply Id on insert. A
        /// second row with the same Id fails.
        /// </summary>
        [Column(IsPrimaryKey = true)] public int Id { get; set; }
        [Column] public string FaName { get; set; }
    }

    [Table]
    public class DayOfWeek
    {
        [Column(IsPrimaryKey = true)] public int Id { get; set; }
        [Column] public string FaName { get; set; }
        [Column] public string EnName { get; set; }
    }

    [Table]
    public class Item
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string ItemName { get; set; }
        [Column] public string ItemValue { get; set; }
    }

    [Table]
    public class LablePrice
    {
        /// <summary>
        /// Also keyed by a caller-supplied Id, as are DayOfWeek and PriceSource.
        /// </summary>
        [Column(IsPrimaryKey = true)] public int Id { get; set; }
        [Column] public string EnName { get; set; }
        [Column] public string FaName { get; set; }
        [Column] public string FaNameInView { get; set; }
        [Column] public int OrderIndex { get; set; }
        [Column] public int StatusLable { get; set; }
        [Column] public int PriceChanges { get; set; }
        [Column] public int PriceChangesBuy { get; set; }
        [Column] public int PriceFluctuation { get; set; }
    }

    [Table]
    public class LastMessageIdChannel
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int ChannelId { get; set; }
        [Column] public int LableId { get; set; }
        [Column] public int MessageId { get; set; }
        [Column] public DateTime DateTime { get; set; }
        [Column] public string MessageText { get; set; }
    }

    [Table]
    public class LastMessageIdChannelNotEdited
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int ChannelId { get; set; }
        [Column] public int MessageId { get; set; }
    }

    /// <summary>
    /// Stored in Notification.ErrorCode as its underlying int, so ChannelTextIsChanged is written
    /// as 1.
    /// </summary>
    public enum ErrorCodeNotification
    {
        ChannelTextIsChanged = 1
    }

    [Table]
    public class Notification
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string Title { get; set; }
        [Column] public string Message { get; set; }
        [Column] public bool IsRead { get; set; }
        [Column] public DateTime DateTimeCreate { get; set; }
        [Column] public ErrorCodeNotification ErrorCode { get; set; }
    }

    [Table]
    public class PermissionPanel
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int? ParentId { get; set; }
    }

    [Table]
    public class PermissionUserPanel
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int UserPanelId { get; set; }
        [Column] public int PermissionPanelId { get; set; }
    }

    [Table]
    public class PostFilter
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string Name { get; set; }
        [Column] public string TextChannel { get; set; }
        [Column] public string UserNameChannel { get; set; }
        [Column] public string IndexLines_LableId { get; set; }
        [Column] public string FilterTexts { get; set; }
        [Column] public string RemoveTexts { get; set; }
        [Column] public DateTime DateTimeCreate { get; set; }
        [Column] public bool IsActive { get; set; }
    }

    [Table]
    public class PriceGold
    {
        /// <summary>
        /// Neither the database nor this class generates this Guid key, so a value must be assigned
        /// before inserting.
        /// </summary>
        [Column(IsPrimaryKey = true)] public Guid Id { get; set; }
        [Column] public int LableId { get; set; }
        /// <summary>
        /// The text price and the numeric price columns are separate, and nothing in this class
        /// keeps them consistent.
        /// </summary>
        [Column] public string Price { get; set; }
        [Column] public double? PriceNum { get; set; }
        [Column] public double? BuyPriceNum { get; set; }
        [Column] public double? SalePriceNum { get; set; }
        [Column] public DateTime DateTimeCreate { get; set; }
        [Column] public string ReceivedDataFrom { get; set; }
        [Column] public int? PriceSourceId { get; set; }
    }

    [Table]
    public class PriceSource
    {
        /// <summary>
        /// The key property is ID, so the mapped column is ID; PriceSourceViewModel spells it Id.
        /// </summary>
        [Column(IsPrimaryKey = true)] public int ID { get; set; }
        [Column] public string Name { get; set; }
        [Column] public bool IsDefault { get; set; }
    }

    [Table]
    public class ReportLablePrice
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int LableId { get; set; }
        [Column] public string LableEnName { get; set; }
        [Column] public string LableFaName { get; set; }
        [Column] public double NewPrice { get; set; }
        [Column] public double PrePrice { get; set; }
        [Column] public double MaxPrice { get; set; }
        [Column] public double MinPrice { get; set; }
        [Column] public double BuyPrice { get; set; }
        [Column] public double SalePrice { get; set; }
        [Column] public string DirectionPrice { get; set; }
        [Column] public string Diff { get; set; }
        [Column] public string Diff_percent { get; set; }
        [Column] public string PerDateCreateNewPrice { get; set; }
        [Column] public DateTime DateTimeCreateNewPrice { get; set; }
        [Column] public int? PriceSourceId { get; set; }
    }

    [Table]
    public class StateSite_OP
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public DateTime Date { get; set; }
        [Column] public int Count { get; set; }
    }

    [Table]
    public class StickerPhoto
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string FileId { get; set; }
    }

    [Table]
    public class Store
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string FaName { get; set; }
        [Column] public string Phone { get; set; }
        [Column] public string Address { get; set; }
        [Column] public int CityId { get; set; }
        [Column] public DateTime CreateDate { get; set; }
        [Column] public bool IsDelete { get; set; }
    }

    [Table]
    public class StoreApi
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int StoreId { get; set; }
        [Column] public string Token { get; set; }
        [Column] public DateTime ExpireDate { get; set; }
    }

    [Table]
    public class StoreApiLog
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int StoreApiId { get; set; }
        [Column] public DateTime Date { get; set; }
        [Column] public int NumberOfRequest { get; set; }
        [Column] public string ClientIps { get; set; }
    }

    [Table]
    public class StoreLablePrice
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int StoreId { get; set; }
        [Column] public int LablePriceId { get; set; }
        [Column] public string CustomName { get; set; }
        [Column] public int OrderIndex { get; set; }
        [Column] public int PriceChangesBuy { get; set; }
        [Column] public int PriceChangesSale { get; set; }
        [Column] public bool ShowInStorePanel { get; set; }
        [Column] public int StatusLable { get; set; }
        [Column] public int PriceSourceId { get; set; }
    }

    [Table]
    public class TempOldPrice
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int LableId { get; set; }
        [Column] public string LableName { get; set; }
        [Column] public string Category { get; set; }
        [Column] public string Price { get; set; }
        [Column] public double PriceNum { get; set; }
    }

    [Table]
    public class User_OP
    {
        /// <summary>
        /// The only long key among these classes, mapped to a 64-bit column.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public long Id { get; set; }
        [Column] public string UserName { get; set; }
        [Column] public string Password { get; set; }
        [Column] public string FName { get; set; }
        [Column] public string LName { get; set; }
        [Column] public string Phone { get; set; }
        [Column] public string OfficeNember { get; set; }
        [Column] public string OfficeAddress { get; set; }
        [Column] public string Description { get; set; }
        [Column] public string Token { get; set; }
        [Column] public DateTime ValidUntilDate { get; set; }
        [Column] public bool Validated { get; set; }
        [Column] public bool IsLogin { get; set; }
    }

    [Table]
    public class UserPanel
    {
        /// <summary>
        /// Built without callbacks, and PermissionUserPanel has no reference back. The link is held
        /// only in PermissionUserPanel.UserPanelId.
        /// </summary>
        private EntitySet<PermissionUserPanel> _PermissionUserPanels = new EntitySet<PermissionUserPanel>();
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public string FName { get; set; }
        [Column] public string LName { get; set; }
        [Column] public string UserName { get; set; }
        [Column] public string Password { get; set; }
        [Column] public string Role { get; set; }
        [Column] public bool IsActive { get; set; }
        [Column] public bool IsDelete { get; set; }
        [Column] public string Token { get; set; }
        [Column] public int? StoreId { get; set; }
        [Column] public DateTime CreateDateTime { get; set; }
        [Association(Storage = "_PermissionUserPanels", ThisKey = "Id", OtherKey = "UserPanelId")]
        public EntitySet<PermissionUserPanel> PermissionUserPanels { get { return _PermissionUserPanels; } set { _PermissionUserPanels.Assign(value); } }
    }

    [Table]
    public class UserPanelChannel
    {
        /// <summary>
        /// Loads the Channel whose Id equals ChannelId. UserPanelId has no matching association.
        /// </summary>
        private EntityRef<Channel> _Channel;
        [Column(IsPrimaryKey = true, IsDbGenerated = true)] public int Id { get; set; }
        [Column] public int UserPanelId { get; set; }
        [Column] public int ChannelId { get; set; }
        [Association(Storage = "_Channel", ThisKey = "ChannelId", OtherKey = "Id", IsForeignKey = true)]
        public Channel Channel { get { return _Channel.Entity; } set { _Channel.Entity = value; } }
    }
}
