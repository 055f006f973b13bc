/*
 * Maintains a summary table with one row per label and price source, holding the latest price, the
 * previous price, the day's high and low, the direction and the difference, all derived from raw
 * gold price rows. It also serves reads of that table. SetReportLablePrice reads the newest price
 * rows for a label, builds the summary and hands it to InsertOrUpdateReportLablePrice, which
 * upserts on the LableId and PriceSourceId pair. Every method that takes a nullable price source
 * first falls back to PriceSourceService's default source. Each method opens its own data context
 * through Base.CreateNewDX and turns any exception into a failed response carrying the exception
 * message. GetReportChannelPrice works apart from the summary table, aggregating one label's raw
 * rows for a single day.
 */
using DomainLayer;
using InfrastructureLayer.Helper;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;

namespace ApplicationLayer
{
    /// <summary>
    /// Holds no fields, so calls share no state beyond the database; each call gets a fresh context
    /// and sees only committed data.
    /// </summary>
    public class ReportLablePriceService
    {
        /// <summary>
        /// Upserts a summary row. It looks up the row by label and resolved price source,
        /// overwrites its value fields if found, and inserts a new row otherwise. The message tells
        /// the caller which path ran.
        /// </summary>
        public ResponceModel InsertOrUpdateReportLablePrice(ReportLablePrice req)
        {
            try
            {
                var db = Base.CreateNewDX();

                // Resolving the default before the lookup makes the key match rows stored under
                // the default source's id. The caller's req object is modified in place, so it
                // comes back with PriceSourceId filled in.
                if (!req.PriceSourceId.HasValue)
                {
                    var defaultPriceSource = PriceSourceService.GetDefaultPriceSource();
                    req.PriceSourceId = defaultPriceSource.ID;
                }
                // FirstOrDefault means that if several rows share the same label and source, only
                // the first one returned is updated.
                var row = db.ReportLablePrices.FirstOrDefault(m => m.LableId == req.LableId && m.PriceSourceId == req.PriceSourceId);
                if (row != null)
                {
                    // LableId and PriceSourceId are not copied because they already equal the
                    // request's values through the lookup condition.
                    row.LableEnName = req.LableEnName;
                    row.LableFaName = req.LableFaName;
                    row.MaxPrice = req.MaxPrice;
                    row.MinPrice = req.MinPrice;
                    row.NewPrice = req.NewPrice;
                    row.PrePrice = req.PrePrice;
                    row.PerDateCreateNewPrice = req.PerDateCreateNewPrice;
                    row.DateTimeCreateNewPrice = req.DateTimeCreateNewPrice;
                    row.DirectionPrice = req.DirectionPrice;
                    row.Diff = req.Diff;
                    row.Diff_percent = req.Diff_percent;
                    row.BuyPrice = req.BuyPrice;
                    row.SalePrice = req.SalePrice;
                    // The row was loaded through this same context, so it is tracked and
                    // SubmitChanges writes the edited fields back.
                    db.SubmitChanges();
                    return new ResponceModel { IsSuccess = true, Message = "Record Updated." };
                }

                // No existing row, so a new one is built carrying the key fields as well,
                // including the PriceSourceId that may have just been defaulted.
                row = new ReportLablePrice
                {
                    LableEnName = req.LableEnName,
                    LableFaName = req.LableFaName,
                    MaxPrice = req.MaxPrice,
                    MinPrice = req.MinPrice,
                    NewPrice = req.NewPrice,
                    PerDateCreateNewPrice = req.PerDateCreateNewPrice,
                    PrePrice = req.PrePrice,
                    DateTimeCreateNewPrice = req.DateTimeCreateNewPrice,
                    DirectionPrice = req.DirectionPrice,
                    Diff = req.Diff,
                    Diff_percent = req.Diff_percent,
                    LableId = req.LableId,
                    BuyPrice = req.BuyPrice,
                    SalePrice = req.SalePrice,
                    PriceSourceId = req.PriceSourceId
                };
                db.ReportLablePrices.InsertOnSubmit(row);
                db.SubmitChanges();
                return new ResponceModel { IsSuccess = true, Message = "Inserted New Record." };
            }
            catch (Exception e)
            {
                // If SubmitChanges throws, the change is not committed and the caller receives
                // only the exception text.
                return new ResponceModel { IsSuccess = false, Message = e.Message };
            }
        }

        /// <summary>
        /// Recomputes and stores the summary for one label from its two newest price rows under the
        /// resolved source. An unknown label gives a "Lable Not Found." failure. A known label with
        /// no price rows writes nothing and returns the ResponceModel constructed at the top,
        /// unchanged.
        /// </summary>
        public ResponceModel SetReportLablePrice(int lableId, int? priceSourceId)
        {
            var responce = new ResponceModel();
            // Placeholder value that every branch reaching the upsert replaces.
            ReportLablePrice reportLablePrice = new ReportLablePrice();

            try
            {

                if (!priceSourceId.HasValue)
                {
                    // The default lookup sits inside the try, so a failure there also becomes a
                    // failed response.
                    var defaultPriceSource = PriceSourceService.GetDefaultPriceSource();
                    priceSourceId = defaultPriceSource.ID;
                }

                var db = Base.CreateNewDX();

                var lable = db.LablePrices.FirstOrDefault(m => m.Id == lableId);
                if (lable != null)
                {
                    // Orders newest first and keeps at most two rows. Index 0 is the latest price
                    // and index 1, when present, is the one before it. Both rows share the label
                    // and source, but not necessarily the same day.
                    var lastGoldPrice = db.PriceGolds.OrderByDescending(m => m.DateTimeCreate).Where(m => m.LableId == lable.Id && m.PriceSourceId == priceSourceId).Take(2).ToList();
                    // With no price rows at all, the summary table is left untouched.
                    if (lastGoldPrice.Count() != 0)
                    {
                        string splitDateTime;
                        // With a single row there is no earlier price to compare against. New,
                        // previous, max, min and sale prices all take that row's SalePriceNum (0
                        // when null), and the row is reported as "equal" with zero difference.
                        if (lastGoldPrice.Count() == 1)
                        {
                            // Builds a zero-padded clock time from the row's timestamp. For
                            // example, 9 hours, 5 minutes and 3 seconds give "09:05:03", which is
                            // appended after the Shamsi date in PerDateCreateNewPrice.
                            splitDateTime = string.Format("{0, 0:D2}:{1, 0:D2}:{2, 0:D2}", lastGoldPrice[0].DateTimeCreate.Hour, lastGoldPrice[0].DateTimeCreate.Minute, lastGoldPrice[0].DateTimeCreate.Second);
                            reportLablePrice = new ReportLablePrice
                            {
                                LableId = lable.Id,
                                LableEnName = lable.EnName.Trim(),
                                LableFaName = lable.FaName.Trim(),
                                NewPrice = lastGoldPrice[0].SalePriceNum.HasValue ? lastGoldPrice[0].SalePriceNum.GetValueOrDefault() : 0,
                                PrePrice = lastGoldPrice[0].SalePriceNum.HasValue ? lastGoldPrice[0].SalePriceNum.GetValueOrDefault() : 0,
                                MaxPrice = lastGoldPrice[0].SalePriceNum.HasValue ? lastGoldPrice[0].SalePriceNum.GetValueOrDefault() : 0,
                                MinPrice = lastGoldPrice[0].SalePriceNum.HasValue ? lastGoldPrice[0].SalePriceNum.GetValueOrDefault() : 0,
                                SalePrice = lastGoldPrice[0].SalePriceNum.HasValue ? lastGoldPrice[0].SalePriceNum.GetValueOrDefault() : 0,
                                DirectionPrice = "equal",
                                Diff = "0",
                                Diff_percent = "0",
                                PerDateCreateNewPrice = string.Format("{0} {1}", ConvertCalendar.MiladiToShamsi(lastGoldPrice[0].DateTimeCreate), splitDateTime),
                                DateTimeCreateNewPrice = lastGoldPrice[0].DateTimeCreate,
                                BuyPrice = lastGoldPrice[0].BuyPriceNum.HasValue ? lastGoldPrice[0].BuyPriceNum.GetValueOrDefault() : 0,
                                PriceSourceId = priceSourceId
                            };
                        }
                        else if (lastGoldPrice.Count() == 0)
                        {
                            reportLablePrice = new ReportLablePrice
                            {
                                LableId = lable.Id,
                                LableEnName = lable.EnName.Trim(),
                                LableFaName = lable.FaName.Trim(),
                                NewPrice = 0,
                                PrePrice = 0,
                                MaxPrice = 0,
                                MinPrice = 0,
                                SalePrice = 0,
                                DirectionPrice = "equal",
                                Diff = "0",
                                Diff_percent = "0",
                                PerDateCreateNewPrice = "",
                                DateTimeCreateNewPrice = DateTime.Now,
                                BuyPrice = 0,
                                PriceSourceId = priceSourceId
                            };
                        }
                        else
                        {
                            // Two or more rows: a real comparison is possible. In this branch the
                            // new, previous, max and min prices come from PriceNum, while BuyPrice
                            // and SalePrice come from their own columns of the newest row.
                            double newPrice = 0, prePrice = 0, maxPrice = 0, minPrice = 0, buyPrice = 0, salePrice = 0;
                            // The newest row's timestamp fixes which calendar day the high and low
                            // are taken over.
                            var newPriceDate = lastGoldPrice[0].DateTimeCreate;

                            // The high and low span the half-open range from midnight of the
                            // newest row's day up to the next midnight. For a newest row at 14:30,
                            // rows from 00:00 that day until just before 00:00 the next day count.
                            // A null aggregate becomes 0.
                            maxPrice = db.PriceGolds.Where(m => m.LableId == lable.Id && m.PriceSourceId == priceSourceId && m.DateTimeCreate >= newPriceDate.Date && m.DateTimeCreate < newPriceDate.Date.AddDays(1)).Max(m => m.PriceNum) ?? 0;
                            minPrice = db.PriceGolds.Where(m => m.LableId == lable.Id && m.PriceSourceId == priceSourceId && m.DateTimeCreate >= newPriceDate.Date && m.DateTimeCreate < newPriceDate.Date.AddDays(1)).Min(m => m.PriceNum) ?? 0;
                            newPrice = lastGoldPrice[0].PriceNum ?? 0;
                            buyPrice = lastGoldPrice[0].BuyPriceNum ?? 0;
                            // The previous price comes from the second newest row even when it
                            // falls on an earlier day than the newest one.
                            prePrice = lastGoldPrice[1].PriceNum ?? 0;
                            salePrice = lastGoldPrice[0].SalePriceNum ?? 0;
                            // Argument order matters: the new price is passed first and the
                            // previous price second, matching the CalcPrice calls below.
                            var directionPrice = PriceHelper.DirectionPrice(newPrice, prePrice);
                            splitDateTime = string.Format("{0, 0:D2}:{1, 0:D2}:{2, 0:D2}", lastGoldPrice[0].DateTimeCreate.Hour, lastGoldPrice[0].DateTimeCreate.Minute, lastGoldPrice[0].DateTimeCreate.Second);
                            // Diff is the plain ToString of CalcPrice.DiffPrice. Diff_percent is
                            // formatted with "0.##", so at most two decimals are kept and trailing
                            // zeros are dropped; for example, 2.5 becomes "2.5" and 3 becomes "3".
                            reportLablePrice = new ReportLablePrice
                            {
                                LableId = lable.Id,
                                LableEnName = lable.EnName.Trim(),
                                LableFaName = lable.FaName.Trim(),
                                NewPrice = newPrice,
                                PrePrice = prePrice,
                                MaxPrice = maxPrice,
                                MinPrice = minPrice,
                                SalePrice = salePrice,
                                DirectionPrice = directionPrice,
                                Diff = CalcPrice.DiffPrice(newPrice, prePrice).ToString(),
                                Diff_percent = CalcPrice.PercentPrice(newPrice, prePrice).ToString("0.##"),
                                PerDateCreateNewPrice = string.Format("{0} {1}", ConvertCalendar.MiladiToShamsi(lastGoldPrice[0].DateTimeCreate), splitDateTime),
                                DateTimeCreateNewPrice = lastGoldPrice[0].DateTimeCreate,
                                BuyPrice = buyPrice,
                                PriceSourceId = priceSourceId
                            };
                        }

                        // Persisting goes through the upsert, so a repeated call for the same
                        // label and source overwrites the existing row instead of adding another.
                        var responceInserted = InsertOrUpdateReportLablePrice(reportLablePrice);

                        // On success the upsert's insert or update message is replaced by a single
                        // generic one; on failure the upsert's response is passed through
                        // unchanged.
                        responce = responceInserted.IsSuccess ? new ResponceModel { IsSuccess = true, Message = "ReportLablePrice Table Updated." } : responceInserted;
                    }
                }
                else
                {
                    // Only reached when the label id does not exist in LablePrices. The price rows
                    // are never queried in that case.
                    responce = new ResponceModel { IsSuccess = false, Message = "Lable Not Found." };
                }

                return responce;
            }
            catch (Exception e)
            {
                responce = new ResponceModel { IsSuccess = false, Message = e.Message };
                return responce;
            }
        }
        /// <summary>
        /// Reads the stored summary without recomputing it. When no row matches, Entity is left at
        /// its default and IsSuccess is false.
        /// </summary>
        public ResponceEntityModel<ReportLablePrice> GetReportLablePriceByLableId(int lableId, int? priceSourceId)
        {
            var responce = new ResponceEntityModel<ReportLablePrice>();
            try
            {

                if (!priceSourceId.HasValue)
                {
                    var defaultPriceSource = PriceSourceService.GetDefaultPriceSource();
                    priceSourceId = defaultPriceSource.ID;
                }

                // The context is created inline and not kept; the returned entity is the row as
                // loaded by that context.
                var row = Base.CreateNewDX().ReportLablePrices.FirstOrDefault(m => m.LableId == lableId && m.PriceSourceId == priceSourceId);
                if (row != null)
                {
                    responce.IsSuccess = true;
                    responce.Message = "";
                    responce.Entity = row;
                }
                else
                {
                    responce.IsSuccess = false;
                    responce.Message = "Record Not Found.";
                }
                return responce;
            }
            catch (Exception e)
            {
                responce.IsSuccess = false;
                responce.Message = e.Message;
                return responce;
            }
        }
        /// <summary>
        /// Returns every summary row for the resolved source. An empty result is still reported as
        /// success, with an empty list.
        /// </summary>
        public ResponceEntityModel<List<ReportLablePrice>> GetReportLablePrice(int? priceSourceId)
        {
            var responce = new ResponceEntityModel<List<ReportLablePrice>>();
            try
            {

                if (!priceSourceId.HasValue)
                {
                    var defaultPriceSource = PriceSourceService.GetDefaultPriceSource();
                    priceSourceId = defaultPriceSource.ID;
                }

                var lablePrice_list = Base.CreateNewDX().ReportLablePrices.Where(m => m.PriceSourceId == priceSourceId).ToList();

                responce.IsSuccess = true;
                responce.Message = "";
                responce.Entity = lablePrice_list;
                return responce;
            }
            catch (Exception e)
            {
                responce.IsSuccess = false;
                responce.Message = e.Message;
                return responce;
            }
        }
        /// <summary>
        /// With a null or empty lableIds, storeId is ignored and all rows of the default source are
        /// returned. Otherwise each requested id is looked up through the store's mapping, and the
        /// mapping's own PriceSourceId picks which summary row is used. Ids with no mapping or no
        /// summary row are skipped silently. Results follow the order of lableIds, and a repeated
        /// id appears repeatedly.
        /// </summary>
        public ResponceEntityModel<List<ReportLablePrice>> GetReportLablePriceByListLableIds(int storeId,
                                                                                             List<int> lableIds = null)
        {
            var responce = new ResponceEntityModel<List<ReportLablePrice>>();
            try
            {

                var db = Base.CreateNewDX();

                if (null == lableIds || lableIds.Count() == 0)
                {
                    var priceSource = PriceSourceService.GetDefaultPriceSource();

                    var lablePrice_list =
                        db.ReportLablePrices.Where(m => m.PriceSourceId == priceSource.ID).ToList();

                    responce.IsSuccess = true;
                    responce.Message = "";
                    responce.Entity = lablePrice_list;
                }
                else
                {
                    // The store's mappings are loaded into memory once, so the per-id lookups
                    // below scan this list rather than the database.
                    var storesLablePrice = db.StoreLablePrices.Where(m => m.StoreId == storeId).ToList();

                    List<ReportLablePrice> lable_price_list = new List<ReportLablePrice>();

                    foreach (var item in lableIds)
                    {
                        // If a store maps the same label more than once, only the first mapping
                        // found is used.
                        var storeLablePrice =
                            storesLablePrice.FirstOrDefault(m => m.LablePriceId == item);
                        if (storeLablePrice != null)
                        {
                            // This is one database query per mapped id, keyed by that mapping's
                            // label and price source.
                            var price = db.ReportLablePrices.FirstOrDefault(
                                m =>
                                    m.LableId == storeLablePrice.LablePriceId &&
                                    m.PriceSourceId == storeLablePrice.PriceSourceId);
                            if (price != null)
                            {
                                lable_price_list.Add(price);
                            }
                        }
                    }


                    responce.IsSuccess = true;
                    responce.Message = "";
                    responce.Entity = lable_price_list;
                }

                return responce;
            }
            catch (Exception e)
            {
                responce.IsSuccess = false;
                responce.Message = e.Message;
                return responce;
            }
        }
        /// <summary>
        /// Same lookup as GetReportLablePriceByLableId, except that a miss sets Message to "not
        /// found" and explicitly nulls Entity.
        /// </summary>
        public ResponceEntityModel<ReportLablePrice> GetReportLablePrice(int lableId, int? priceSourceId)
        {
            var responce = new ResponceEntityModel<ReportLablePrice>();
            try
            {

                if (!priceSourceId.HasValue)
                {
                    var defaultPriceSource = PriceSourceService.GetDefaultPriceSource();
                    priceSourceId = defaultPriceSource.ID;
                }

                var lablePrice = Base.CreateNewDX().ReportLablePrices.FirstOrDefault(m => m.LableId == lableId && m.PriceSourceId == priceSourceId);
                if (lablePrice == null)
                {
                    responce.IsSuccess = false;
                    responce.Message = "not found";
                    responce.Entity = null;
                    return responce;
                }

                responce.IsSuccess = true;
                responce.Message = "";
                responce.Entity = lablePrice;
                return responce;
            }
            catch (Exception e)
            {
                responce.IsSuccess = false;
                responce.Message = e.Message;
                return responce;
            }
        }
        /// <summary>
        /// Aggregates one label's raw price rows for a single day, across all price sources, since
        /// no source filter is applied. The row's date part is compared for equality with dateTime,
        /// so only a dateTime at midnight can match rows; any other time of day yields the all-zero
        /// report.
        /// </summary>
        public ResponceEntityModel<ReportChannelPriceViewModel> GetReportChannelPrice(DateTime dateTime, int lableId)
        {
            var responce = new ResponceEntityModel<ReportChannelPriceViewModel>();
            var channelReport = new ReportChannelPriceViewModel();
            try
            {
                // The Shamsi date is computed from dateTime itself, not from any price row, so it
                // is filled in even when no rows exist.
                var persianDate = ConvertCalendar.MiladiToShamsi(dateTime);

                var db = Base.CreateNewDX();

                var lable = db.LablePrices.FirstOrDefault(m => m.Id == lableId);
                if (lable != null)
                {
                    // The number of rows that day picks the branch: none, exactly one, or several.
                    var countPriceGold = db.PriceGolds.Count(c => c.LableId == lable.Id && c.DateTimeCreate.Date == dateTime);

                    switch (countPriceGold)
                    {
                        // No prices that day: every figure is the string "0".
                        case 0:
                            channelReport = new ReportChannelPriceViewModel
                            {
                                F_Slug = lable.FaName.Trim(),
                                PersianDate = persianDate,
                                FirstPrice = "0",
                                LastPrice = "0",
                                MinitPrice = "0",
                                MaxPrice = "0"
                            };
                            break;

                        // One price that day: first, last, min and max are all that row's
                        // SalePriceNum. A null SalePriceNum converts to an empty string rather
                        // than "0".
                        case 1:
                            // Queried again after the count. A null here means the row vanished
                            // between the two queries, and the report then falls back to zeros.
                            var row = db.PriceGolds.FirstOrDefault(m => m.LableId == lable.Id && m.DateTimeCreate.Date == dateTime);
                            if (row != null)
                            {
                                channelReport = new ReportChannelPriceViewModel
                                {
                                    F_Slug = lable.FaName.Trim(),
                                    PersianDate = persianDate,
                                    FirstPrice = row.SalePriceNum.ToString(),
                                    LastPrice = row.SalePriceNum.ToString(),
                                    MinitPrice = row.SalePriceNum.ToString(),
                                    MaxPrice = row.SalePriceNum.ToString()
                                };
                            }
                            else
                            {

                                channelReport = new ReportChannelPriceViewModel
                                {
                                    F_Slug = lable.FaName.Trim(),
                                    PersianDate = persianDate,
                                    FirstPrice = "0",
                                    LastPrice = "0",
                                    MinitPrice = "0",
                                    MaxPrice = "0"
                                };
                            }

                            break;

                        // Several prices that day use PriceNum. For example, rows at 10:00 (100),
                        // 12:00 (120) and 15:00 (110) give first 100, last 110, max 120 and min
                        // 100. Each figure is a separate database query over the same filter.
                        default:

                            // First() cannot run out of rows here unless rows are removed after
                            // the count. A null PriceNum would print as an empty string, while max
                            // and min fall back to 0.
                            var firstPrice =
                                db.PriceGolds.Where(m => m.LableId == lable.Id && m.DateTimeCreate.Date == dateTime)
                                    .OrderBy(m => m.DateTimeCreate)
                                    .First()
                                    .PriceNum;

                            var lastPrice =
                                db.PriceGolds.Where(m => m.LableId == lable.Id && m.DateTimeCreate.Date == dateTime)
                                    .OrderByDescending(m => m.DateTimeCreate)
                                    .First()
                                    .PriceNum;

                            var maxPrice =
                                db.PriceGolds.Where(m => m.LableId == lable.Id && m.DateTimeCreate.Date == dateTime)
                                    .Max(m => m.PriceNum) ?? 0;

                            var minitPrice =
                                db.PriceGolds.Where(m => m.LableId == lable.Id && m.DateTimeCreate.Date == dateTime)
                                    .Min(m => m.PriceNum) ?? 0;

                            channelReport = new ReportChannelPriceViewModel
                            {
                                F_Slug = lable.FaName.Trim(),
                                PersianDate = persianDate,
                                FirstPrice = firstPrice.ToString(),
                                LastPrice = lastPrice.ToString(),
                                MinitPrice = minitPrice.ToString(),
                                MaxPrice = maxPrice.ToString()
                            };
                            break;
                    }

                    // Success is reported for every count, including the all-zero report.
                    responce.IsSuccess = true;
                    responce.Message = "";
                    responce.Entity = channelReport;

                }
                else
                {
                    // Entity stays unset, so callers must check IsSuccess before reading it.
                    responce.IsSuccess = false;
                    responce.Message = "Lable Not Found.";
                }

                return responce;
            }
            catch (Exception e)
            {
                responce.IsSuccess = false;
                responce.Message = e.Message;
                return responce;
            }
        }
    }
}
