/*
 * Property-only classes spread over several namespaces, with no behaviour of their own. Nothing
 * here validates or converts values: prices and dates often travel as strings, and any parsing is
 * done by whoever fills or reads them. Collection properties start as null until assigned.
 */
using System;
using System.Collections.Generic;

namespace InfrastructureLayer.ViewModels
{
    public class LoginViewModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.AlvoraApi
{
    public class ApiAlvoRaPriceModel
    {
        public string Name { get; set; }
        public string Price { get; set; }
        public string SalePrice { get; set; }
        public string BuyPrice { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.MazanehApi
{
    /// <summary>
    /// SupplyLable resolves outward from this namespace to
    /// InfrastructureLayer.ViewModels.SupplyLable. This class keeps all eight string members of
    /// PriceApi_syvotro and adds three of its own.
    /// </summary>
    public class PriceApi : SupplyLable.PriceApi_syvotro
    {
        public string f_slug { get; set; }
        public string pre_price { get; set; }
        /// <summary>
        /// Kept beside the inherited string api_updated_at; nothing here keeps the two in step.
        /// </summary>
        public DateTime api_updated_at_DateTime { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.SupplyLable
{
    public class PriceApi_syvotro
    {
        public string api_updated_at { get; set; }
        public string slug { get; set; }
        public string direction { get; set; }
        public string diff { get; set; }
        public string diff_percent { get; set; }
        public string max { get; set; }
        public string min { get; set; }
        public string price { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.PriceGold
{
    /// <summary>
    /// Id and LableId have the same types as PriceGold's key and LableId. NewPrice is a double,
    /// whereas PriceGold holds a nullable PriceNum.
    /// </summary>
    public class PriceDataViewModel
    {
        public Guid Id { get; set; }
        public int LableId { get; set; }
        public double NewPrice { get; set; }
        public string PerDateCreateNewPrice { get; set; }
        public string ReciveDate { get; set; }
        public string Time { get; set; }
    }
}

namespace InfrastructureLayer.Services
{
    public class TellebexApi
    {
        /// <summary>
        /// Null until assigned. Unlike PriceApi_syvotro, this entity shape holds price, min and max
        /// as doubles.
        /// </summary>
        public List<TellebexApiEntity> entities { get; set; }
    }

    public class TellebexApiEntity
    {
        public string slug { get; set; }
        public double price { get; set; }
        public double min { get; set; }
        public double max { get; set; }
        public string direction { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.PostFilter
{
    public class PostFilterViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string TextChannel { get; set; }
        public string UserNameChannel { get; set; }
        /// <summary>
        /// The PostFilter entity stores this and the next two fields as single strings. Whatever
        /// fills one from the other must split and join them consistently.
        /// </summary>
        public List<IndexLine_LableId> IndexLines_LableId { get; set; }
        public List<string> FilterTexts { get; set; }
        public List<string> RemoveTexts { get; set; }
        public DateTime DateTimeCreate { get; set; }
        public string PerDateTimeCreate { get; set; }
        public bool IsActive { get; set; }
    }

    public class IndexLine_LableId
    {
        public int IndexLine { get; set; }
        public int LableId { get; set; }
        public string Plus { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.Report
{
    public class ReportChannelPriceViewModel
    {
        public string F_Slug { get; set; }
        public string PersianDate { get; set; }
        public string FirstPrice { get; set; }
        public string LastPrice { get; set; }
        public string MinitPrice { get; set; }
        public string MaxPrice { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.DayOfWeek
{
    public class DayOfWeekViewModel
    {
        public int Id { get; set; }
        public string FaName { get; set; }
        public string EnName { get; set; }
        /// <summary>
        /// The DayOfWeek entity has no such column, so this flag comes from elsewhere.
        /// </summary>
        public bool IsActive { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.Notification
{
    public class NotificationViewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public bool IsRead { get; set; }
        public string PersianDateTime { get; set; }
    }
}

namespace InfrastructureLayer.ViewModels.PriceSource
{
    public class PriceSourceViewModel
    {
        /// <summary>
        /// Spelled Id here but ID on the PriceSource entity.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
    }
}
