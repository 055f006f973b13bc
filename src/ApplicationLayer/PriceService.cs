/*
 * Stores per-label gold, coin and currency prices as PriceGolds rows and reads them back for API
 * feeds, paged listings, time-window reports and cleanup. InsertAsync is the main write path. It
 * validates and optionally adjusts one price, then checks it against the label's ReportLablePrices
 * row to reject repeats or out-of-range jumps. After storing the row it refreshes that report row
 * and the label status. Read methods either rebuild summaries from the newest PriceGolds rows or
 * copy precomputed ReportLablePrices rows, and the Send methods map a label id to a fixed slug and
 * POST it to an endpoint whose base address comes from app settings.
 */
using DomainLayer;
using InfrastructureLayer;
using InfrastructureLayer.Enums;
using InfrastructureLayer.Helper;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Pagination;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using InfrastructureLayer.Services;
using InfrastructureLayer.ViewModels;
using InfrastructureLayer.ViewModels.AlvoraApi;
using InfrastructureLayer.ViewModels.MazanehApi;
using InfrastructureLayer.ViewModels.PriceGold;
using InfrastructureLayer.ViewModels.SupplyLable;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web.UI.WebControls;

namespace ApplicationLayer
{
    /// <summary>
    /// Holds no fields. Every method opens its own context with Base.CreateNewDX and commits with
    /// its own SubmitChanges, so no method depends on another having run first. Every public method
    /// catches exceptions and reports them in the returned model instead of throwing.
    /// </summary>
    public class PriceService
    {
        /// <summary>
        /// Returns IsSuccess false with a message for non-numeric input, a repeated price or a
        /// rejected jump. Only on success is a row stored and follow-up work run. A null or zero
        /// priceSourceId is replaced by the default source when one exists.
        /// </summary>
        public async Task<ResponceModel> InsertAsync(int lableId, string price, string receivedDataFrom, int? priceSourceId)
        {

            ResponceModel resModel = new ResponceModel();

            try
            {
                price = price.Trim();
                double priceNum = 0;
                double priceBuy = 0;
                double priceSale = 0;
                bool isDefaultSourcePrice = false;

                // isDefaultSourcePrice can only become true here. An explicit non-zero
                // priceSourceId leaves it false, so the buy/sale adjustments and the fluctuation
                // limit below are skipped for explicit sources even if that source is the default.
                if (!priceSourceId.HasValue || priceSourceId==0)
                {
                    PriceSource defaultPriceSource = PriceSourceService.GetDefaultPriceSource();
                    if (defaultPriceSource != null)
                    {
                        priceSourceId = defaultPriceSource.ID;
                        isDefaultSourcePrice = defaultPriceSource.IsDefault;
                    }
                }
             
            
                var dx = Base.CreateNewDX();
                // Runs before any parsing, so double.Parse below only sees strings this check
                // accepted. The rejection message appends the raw input.
                if (!CheckStr.IsFloatOrIntOrDouble(price))
                {
                    resModel.IsSuccess = false;
                    resModel.Message = "قیمت به صورتی عددی وارد کنید"+price;
                    return resModel;
                }
                // All three start equal to the parsed value with invariant culture, so "1234.5"
                // reads as 1234.5 whatever the server culture. Buy and sale only differ from
                // PriceNum if the adjustment block below changes them.
                priceNum = double.Parse(price.Trim(), CultureInfo.InvariantCulture.NumberFormat);
                priceSale = double.Parse(price.Trim(), CultureInfo.InvariantCulture.NumberFormat);
                priceBuy = double.Parse(price.Trim(), CultureInfo.InvariantCulture.NumberFormat);

                LablePrice lable = dx.LablePrices.FirstOrDefault(m => m.Id == lableId);

                // Adjusts only integer prices from the default source. For example, with price
                // "1000", PriceChanges 50 and PriceChangesBuy -20: priceInt becomes 1050 and is
                // used as the sale price, then buy = 1050 + (-20) = 1030. With PriceChanges 0,
                // sale stays 1000 and buy is 1000 + PriceChangesBuy.
                if (CheckStr.IsInt(price.Trim()) & isDefaultSourcePrice)
                {
                    var priceInt = int.Parse(price);
                    if (lable.PriceChanges != 0)
                    {
                        priceInt = priceInt + lable.PriceChanges;
                        resModel.Message = lable.EnName + priceInt;
                        priceSale = priceInt;
                    }
                    if (lable.PriceChangesBuy != 0)
                    {
                        priceBuy = priceInt + lable.PriceChangesBuy;
                    }
                }

                // The previous price is tracked per label and per source, so the same label fed
                // from two sources is checked against separate rows. With no row yet, neither the
                // repeat check nor the jump check applies.
                ReportLablePrice reportLablePrice = dx.ReportLablePrices.FirstOrDefault(m => m.LableId == lableId && m.PriceSourceId == priceSourceId);
                if (reportLablePrice != null)
                {
                    // Compares the unadjusted parsed price with the stored NewPrice, so an exact
                    // repeat is refused before anything is written.
                    if (reportLablePrice.NewPrice == priceNum)
                    {
                        resModel.IsSuccess = false;
                        resModel.Message = "قیمت تکراری میباشد.";
                        return resModel;
                    }
                    double lastPrice = reportLablePrice.NewPrice;
                    double newPrice = priceNum;

                    // Absolute distance between the new and last price. For example, last 2000.5
                    // and new 2000.2 give 0.3 whichever way the price moved.
                    double diffResult = 0;
                    if (newPrice > lastPrice)
                    {
                        diffResult = newPrice - lastPrice;
                    }
                    else
                    {
                        diffResult = lastPrice - newPrice;

                    }
                    // The ounce label has a fixed minimum step: a move smaller than 0.20 is
                    // refused. In the example above, 0.3 passes, while 2000.5 to 2000.4 (0.1)
                    // would be refused. Every other label goes to the default branch.
                    switch (lableId)
                    {
                        case (int)CurrentLableId.IR_GOLD_OUNCE:
                            if (diffResult < 0.20)
                            {
                                resModel.IsSuccess = false;
                                resModel.Message = "قیمت باید بیش از 0.20 واحد تغییر داشته باشد.";
                                return resModel;
                            }
                            break;
                        default:
                            // The limit applies only to default-source prices and only when the
                            // label's PriceFluctuation is non-zero. A difference equal to or above
                            // it is refused. For example, limit 500, last 30000, new 30600 gives
                            // 600 and is refused.
                            if (isDefaultSourcePrice && lable.PriceFluctuation!= 0)
                            {
                                if (diffResult >= lable.PriceFluctuation)
                                {
                                    resModel.IsSuccess = false;
                                    resModel.Message = "اختلاف قیمت زیاد میباشد.";
                                    return resModel;
                                }
                            }
                            break;
                    }
                }

                // Price keeps the trimmed input text. PriceNum is the raw number, and
                // BuyPriceNum/SalePriceNum carry any adjustments. DateTimeCreate uses local server
                // time, which the date-based queries in this class compare against.
                PriceGold priceGold = new PriceGold
                {
                    Id = Guid.NewGuid(),
                    LableId = lableId,
                    Price = price,
                    DateTimeCreate = DateTime.Now,
                    PriceNum = priceNum,
                    BuyPriceNum = priceBuy,
                    SalePriceNum = priceSale,
                    ReceivedDataFrom = receivedDataFrom,
                    PriceSourceId = priceSourceId


                };
                dx.PriceGolds.InsertOnSubmit(priceGold);
                // The row is committed here, before the follow-up calls. A failure in those calls
                // does not undo the insert.
                dx.SubmitChanges();

                // Refreshes the report row for this label and source from the data just stored.
                // Errors are swallowed, so the method still reports success even if the report row
                // is stale.
                try
                {
                    var repServ = new ReportLablePriceService();
                    repServ.SetReportLablePrice(lable.Id, priceSourceId);
                }
                catch (Exception)
                {
                }



                // Marks the label with status 1. Like the report refresh, its failure is ignored
                // and does not change the result.
                try
                {
                    var lableServ = new LablePriceService();
                    await lableServ.SetStatus(lable.Id, 1);
                }
                catch (Exception)
                {

                }



                resModel.IsSuccess = true;
                resModel.Message = "اطلاعات با موفقیت ثبت گردید.";
                return resModel;
            }
            catch (Exception ex)
            {
                resModel.IsSuccess = false;
                resModel.Message = "insertPriceAsync: " + ex.Message;
                return resModel;
            }
        }
        /// <summary>
        /// Bulk insert of already-numeric prices keyed by label id. Unlike InsertAsync, there is no
        /// source id, no repeat or jump check and no report refresh. Adjustments apply to every
        /// known label regardless of source.
        /// </summary>
        public ResponceModel InsertListCalcAbshode(Dictionary<int, double> dic, string receivedDataFrom)
        {
          
            ResponceModel resModel = new ResponceModel();
            try
            {
                var dx = Base.CreateNewDX();
                List<PriceGold> priceGoldList = new List<PriceGold>();
                foreach (var item in dic)
                {
                    double priceNum = item.Value;
                    double priceBuy = priceNum;
                    double priceSale = priceNum;

                    // Ids with no matching label are skipped silently, so an unknown key produces
                    // no row and no error.
                    LablePrice lable = dx.LablePrices.FirstOrDefault(m => m.Id == item.Key);
                    if (lable != null)
                    {

                        // Same arithmetic as InsertAsync but on doubles. For example, value
                        // 2500000 with PriceChanges 10000 and PriceChangesBuy -5000 gives sale
                        // 2510000 and buy 2505000.
                        var changedPrice = priceNum;
                        if (lable.PriceChanges != 0)
                        {
                            changedPrice = changedPrice + lable.PriceChanges;
                            priceSale = changedPrice;
                        }
                        if (lable.PriceChangesBuy != 0)
                        {
                            priceBuy = changedPrice + lable.PriceChangesBuy;
                        }

                        // Price is stored as priceNum.ToString(), which uses the current culture,
                        // unlike the invariant parse in InsertAsync.
                        priceGoldList.Add(new PriceGold
                        {
                            Id = Guid.NewGuid(),
                            LableId = item.Key,
                            Price = priceNum.ToString(),
                            DateTimeCreate = DateTime.Now,
                            PriceNum = priceNum,
                            BuyPriceNum = priceBuy,
                            SalePriceNum = priceSale,
                            ReceivedDataFrom = receivedDataFrom
                        });

                    }
                }

                // All rows from the dictionary are submitted together in one SubmitChanges. If the
                // submit throws, the exception is reported as the failure message.
                dx.PriceGolds.InsertAllOnSubmit(priceGoldList);
                dx.SubmitChanges();

                resModel.IsSuccess = true;
                resModel.Message = "Inserted";
                return resModel;

            }
            catch (Exception ex)
            {
                resModel.IsSuccess = false;
                resModel.Message = ex.Message;
                return resModel;
            }
        }
        /// <summary>
        /// Builds one summary per label from its two newest PriceGolds rows. Labels with no rows
        /// are left out of the result.
        /// </summary>
        public ResponceEntityModel<List<PriceApi>> GetPricesForApi()
        {
            var resEnt = new ResponceEntityModel<List<PriceApi>>();
            var priceApis = new List<PriceApi>();
            try
            {
                var dx = Base.CreateNewDX();
                var lables = dx.LablePrices.ToList();
                foreach (var lable in lables)
                {
                    // Sorting newest first and taking 2 gives the current price at index 0 and the
                    // previous one at index 1. This runs one query per label, plus two more when
                    // there are two rows.
                    var priceGolds = dx.PriceGolds.OrderByDescending(m => m.DateTimeCreate).Where(m => m.LableId == lable.Id).Take(2).ToList();
                    if (priceGolds.Count() != 0)
                    {
                        // With a single row there is nothing to compare, so direction is "equal",
                        // the diffs are "0", and max, min and price all echo the stored Price
                        // text.
                        if (priceGolds.Count() == 1)
                        {
                            priceApis.Add(new PriceApi
                            {
                                api_updated_at = string.Format("{0} {1}:{2}:{3}", priceGolds[0].DateTimeCreate.MiladiToShamsi(), priceGolds[0].DateTimeCreate.Hour, priceGolds[0].DateTimeCreate.Minute, priceGolds[0].DateTimeCreate.Second),
                                slug = lable.EnName.Trim(),
                                f_slug = lable.FaName.Trim(),
                                direction = "equal",
                                diff = "0",
                                diff_percent = "0",
                                max = priceGolds[0].Price,
                                min = priceGolds[0].Price,
                                price = priceGolds[0].Price,
                                api_updated_at_DateTime = priceGolds[0].DateTimeCreate

                            });
                        }
                        else
                        {

                            double lastPrice = 0;
                            double prePrice = 0;
                            double maxPrice = 0;
                            double minPrice = 0;

                            DateTime newPriceDate = priceGolds[0].DateTimeCreate;

                            // Max and min are taken over the whole calendar day of the newest row,
                            // not just the two fetched rows. A null aggregate falls back to 0.
                            maxPrice = dx.PriceGolds.Where(m => m.LableId == lable.Id && m.DateTimeCreate.Date == newPriceDate.Date).Max(m => m.PriceNum) ?? 0;
                            minPrice = dx.PriceGolds.Where(m => m.LableId == lable.Id && m.DateTimeCreate.Date == newPriceDate.Date).Min(m => m.PriceNum) ?? 0;

                            lastPrice = priceGolds[0].PriceNum ?? 0;
                            prePrice = priceGolds[1].PriceNum ?? 0;
                            string direction = "equal";
                            // For example, last 1050 and previous 1000 give "up". Equal values
                            // keep "equal". The numeric diff and percent come from CalcPrice, with
                            // the percent formatted to at most two decimals.
                            if (lastPrice < prePrice)
                            {
                                direction = "down";
                            }
                            else if (lastPrice > prePrice)
                            {
                                direction = "up";
                            }

                            priceApis.Add(new PriceApi
                            {
                                api_updated_at = string.Format("{0} {1}:{2}:{3}", priceGolds[0].DateTimeCreate.MiladiToShamsi(), priceGolds[0].DateTimeCreate.Hour, priceGolds[0].DateTimeCreate.Minute, priceGolds[0].DateTimeCreate.Second),
                                slug = lable.EnName.Trim(),
                                f_slug = lable.FaName.Trim(),
                                direction = direction,
                                diff = CalcPrice.DiffPrice(lastPrice, prePrice).ToString(),
                                diff_percent = CalcPrice.PercentPrice(lastPrice, prePrice).ToString("0.##"),
                                max = maxPrice.ToString(),
                                min = minPrice.ToString(),
                                price = lastPrice.ToString(),
                                pre_price = prePrice.ToString(),
                                api_updated_at_DateTime = priceGolds[0].DateTimeCreate




                            });
                        }
                    }
                }
                resEnt.Entity = priceApis;
                resEnt.IsSuccess = true;
                return resEnt;

            }
            catch (Exception ex)
            {
                resEnt.IsSuccess = false;
                resEnt.Message = ex.Message;
                return resEnt;
            }

        }
        /// <summary>
        /// Dry-run by default: without AreYouSureForDelete it only reports what it would delete.
        /// The date is a Shamsi date string for one label's day.
        /// </summary>
        public ResponceModel RemoveExtraPrices(string perDate, int lableId, bool AreYouSureForDelete = false)
        {
            //20/07/1398
            try
            {

                /*
             * last no delete
             * first no delete
             * max no delete
             * min no delete
            */

                var dx = Base.CreateNewDX();
                // Converts the Shamsi date to a DateTime that is compared against the date part of
                // DateTimeCreate.
                var date = perDate.ShamsiToMiladi();
                // Sorted newest first, so First() below is the newest row and Last() the oldest.
                var items = dx.PriceGolds.Where(m => m.DateTimeCreate.Date == date && m.LableId == lableId).OrderByDescending(m => m.DateTimeCreate).ToList();
                if (items.Count > 0)
                {
                    // Cleanup only happens with more than 4 rows. With 1 to 4 rows, or none,
                    // execution falls through to the "not found" response.
                    if (items.Count > 4)
                    {


                        // Keeps the newest and oldest rows of the day. With equal PriceNum values,
                        // the max and min picks depend on the order produced by the sort.
                        var fitstItem = items.First();
                        var lastItem = items.Last();
                        // The highest price is First of the descending sort and the lowest is its
                        // Last, so both come from one sort order.
                        var maxItem = items.OrderByDescending(o => o.PriceNum).First();
                        var minItem = items.OrderByDescending(o => o.PriceNum).Last();

                        var forDeleteItems = new List<PriceGold>();

                        foreach (var item in items)
                        {
                            // Everything except the up to four kept rows is marked. For example,
                            // 10 rows where all four kept rows differ leaves 6 to delete. If the
                            // max is also the newest row, only three are kept and 7 are deleted.
                            if (item.Id != fitstItem.Id && item.Id != lastItem.Id && item.Id != maxItem.Id && item.Id != minItem.Id)
                            {
                                forDeleteItems.Add(item);
                            }
                        }
                        // Deletion needs the explicit flag. The delete count is returned on
                        // success.
                        if (AreYouSureForDelete)
                        {
                            dx.PriceGolds.DeleteAllOnSubmit(forDeleteItems);
                            dx.SubmitChanges();

                            return new ResponceModel
                            {
                                IsSuccess = true,
                                Message = $"{forDeleteItems.Count} item deleted."
                            };
                        }
                        else
                        {

                            // The preview reports IsSuccess false even though nothing failed.
                            // Callers must read the message, which lists the totals and the kept
                            // rows with their ids.
                            return new ResponceModel
                            {
                                IsSuccess = false,
                                Message = $"All Items: {items.Count}\r\nItems For Remove: {forDeleteItems.Count}\r\nfirstPrice: {fitstItem.PriceNum}-{fitstItem.Id}\r\nlastPrice: {lastItem.PriceNum}-{lastItem.Id}\r\nmaxPrice: {maxItem.PriceNum}-{maxItem.Id}\r\nminPrice: {minItem.PriceNum}-{minItem.Id}"
                            };

                        }
                    }
                }
                // Also returned when rows exist but there are 4 or fewer, so the message does not
                // mean the day is empty.
                return new ResponceModel
                {
                    IsSuccess = false,
                    Message = "Item Not Found For This Lable."
                };

            }
            catch (Exception ex)
            {
                return new ResponceModel
                {
                    IsSuccess = false,
                    Message = ex.Message
                };

            }
        }
        /// <summary>
        /// Copies every ReportLablePrices row into the output format without touching PriceGolds.
        /// It contains no await, so it completes synchronously.
        /// </summary>
        public async Task<ResponceEntityModel<List<PriceApi_syvotro>>> GetPricesForApiTv()
        {
            var resEnt = new ResponceEntityModel<List<PriceApi_syvotro>>();
            var priceApisTv = new List<PriceApi_syvotro>();
            try
            {
                var dx = Base.CreateNewDX();
                // Each report row already holds the newest price, max, min, direction and diffs,
                // so no calculation is done here.
                var lables = dx.ReportLablePrices.ToList();
                foreach (var lable in lables)
                {
                    // The date is built from unpadded parts, for example 2024-3-5 9:7:2. The
                    // numeric fields have any '/' in their text form replaced with '.' and a "0"
                    // appended.
                    priceApisTv.Add(new PriceApi_syvotro
                    {
                        api_updated_at = $"{lable.DateTimeCreateNewPrice.Year}-{lable.DateTimeCreateNewPrice.Month}-{lable.DateTimeCreateNewPrice.Day} {lable.DateTimeCreateNewPrice.Hour}:{lable.DateTimeCreateNewPrice.Minute}:{lable.DateTimeCreateNewPrice.Second}",
                        slug = lable.LableEnName.Trim(),
                        direction = lable.DirectionPrice,
                        diff = lable.Diff,
                        diff_percent = lable.Diff_percent,
                        max = lable.MaxPrice.ToString().Replace('/', '.') + "0",
                        min = lable.MinPrice.ToString().Replace('/', '.') + "0",
                        price = lable.NewPrice.ToString().Replace('/', '.') + "0"
                    });
                }
                resEnt.Entity = priceApisTv;
                resEnt.IsSuccess = true;
                return resEnt;

            }
            catch (Exception ex)
            {
                resEnt.IsSuccess = false;
                resEnt.Message = ex.Message;
                return resEnt;
            }

        }
        /// <summary>
        /// Returns one page of a label's prices for a single day, newest first, plus pager data.
        /// page is 1-based.
        /// </summary>
        public ResponceEntityModel<IndexViewModel<PriceDataViewModel>> GetPaginationPrice(int lablePriceId, DateTime dateTimeCreate, int page = 1, int pagesize = 10)
        {
            var resEnt = new ResponceEntityModel<IndexViewModel<PriceDataViewModel>>();
            try
            {
                var dx = Base.CreateNewDX();

                // The total is counted with the same filter as the page query, so the pager
                // matches the full day, not just the current page.
                var totalRecods = dx.PriceGolds.Count(m => m.LableId == lablePriceId && m.DateTimeCreate.Date == dateTimeCreate.Date);
                // Skips pagesize × (page − 1) rows. For example, page 3 with size 10 skips 20 rows
                // and returns rows 21 to 30.
                var priceData = dx.PriceGolds.Where(m => m.LableId == lablePriceId && m.DateTimeCreate.Date == dateTimeCreate.Date).OrderByDescending(o => o.DateTimeCreate).Skip(pagesize * (page - 1)).Take(pagesize).ToList();

                List<PriceDataViewModel> priceLables = new List<PriceDataViewModel>();
                foreach (var item in priceData)
                {
                    priceLables.Add(new PriceDataViewModel
                    {
                        Id = item.Id,
                        LableId = item.LableId,
                        NewPrice = item.PriceNum ?? 0,
                        PerDateCreateNewPrice = item.DateTimeCreate.MiladiToShamsi(),
                        ReciveDate = item.ReceivedDataFrom,
                        Time = $"{item.DateTimeCreate.Hour}:{item.DateTimeCreate.Minute}:{item.DateTimeCreate.Second}"


                    });
                }

                // Pager works out the visible page range. Each number from StartPage to EndPage
                // becomes a list item whose text and value are the page number.
                var pager = new Pager(totalRecods, page, pagesize);
                List<ListItem> pageSizeNumbers = new List<ListItem>();
                for (int i = pager.StartPage; i <= pager.EndPage; i++)
                {
                    pageSizeNumbers.Add(new ListItem
                    {
                        Text = i.ToString(),
                        Value = i.ToString()
                    });
                }


                var result = new IndexViewModel<PriceDataViewModel>
                {
                    Items = priceLables,
                    Pager = pager,
                    PageSize = pagesize,
                    PageSizeNumbers = pageSizeNumbers
                };
                resEnt.IsSuccess = true;
                resEnt.Entity = result;
                return resEnt;
            }
            catch (Exception ex)
            {

                resEnt.IsSuccess = false;
                resEnt.Message = ex.Message;
                return resEnt;
            }
        }
        /// <summary>
        /// Deletes a single PriceGolds row by id. It does not refresh the report row, so
        /// ReportLablePrices may still show a deleted price.
        /// </summary>
        public ResponceModel Delete(Guid id)
        {
            ResponceModel resEnt = new ResponceModel();

            try
            {
                var dx = Base.CreateNewDX();
                var item = dx.PriceGolds.FirstOrDefault(m => m.Id == id);
                if (item != null)
                {

                    dx.PriceGolds.DeleteOnSubmit(item);
                    dx.SubmitChanges();
                    resEnt.IsSuccess = true;
                    resEnt.Message = "آیتم با موفقیا حذف گردید.";

                }
                else
                {
                    resEnt.IsSuccess = false;
                    resEnt.Message = "آیتمی یافت نشد.";

                }

                return resEnt;
            }
            catch (Exception ex)
            {
                resEnt.IsSuccess = false;
                resEnt.Message = ex.Message;
                return resEnt;
            }


        }
        /// <summary>
        /// Sends one price only for labels in the fixed map. Any other id gets a failed response
        /// without a network call.
        /// </summary>
        public ResponceModel SendPriceToApiAlvoraPrice(int lableId, string price)
        {

            try
            {
                Dictionary<int, string> lablesForSend = new Dictionary<int, string>();
                lablesForSend.Add((int)CurrentLableId.Mesghal, "mesghal");
                lablesForSend.Add((int)CurrentLableId.MesghalFardaAbshode, "naghdefarda");
                lablesForSend.Add((int)CurrentLableId.MesghalPasFardaAbshode, "naghdepasfarda");
                lablesForSend.Add((int)CurrentLableId.Sekeb, "sekeh");
                lablesForSend.Add((int)CurrentLableId.SekeTamam_under86, "sekeh_tamam_under86");
                lablesForSend.Add((int)CurrentLableId.Nim, "sekeh_nim");
                lablesForSend.Add((int)CurrentLableId.Nim_under86, "nim_sekeh_under86");
                lablesForSend.Add((int)CurrentLableId.Rob, "sekeh_rob");
                lablesForSend.Add((int)CurrentLableId.Rob_under86, "rob_sekeh_under86");
                lablesForSend.Add((int)CurrentLableId.Geram, "sekeh_gerami");
                lablesForSend.Add((int)CurrentLableId.SekehEmami, "sekeh_emami");

                string label = "";
                bool find = false;

                // FirstOrDefault on the dictionary returns a default pair whose Value is null when
                // the id is missing, which is what the null check relies on.
                var slug = lablesForSend.FirstOrDefault(m => m.Key == lableId).Value;
                if (slug != null)
                {
                    label = slug;
                    find = true;
                }

                if (find)
                {
                    List<ApiAlvoRaPriceModel> apiAlvoRaPriceModels = new List<ApiAlvoRaPriceModel>();
                    apiAlvoRaPriceModels.Add(new ApiAlvoRaPriceModel
                    {
                        Name = label,
                        Price = price
                    });

                    // The base address is read from the AlvoraApi app setting, with a fixed
                    // fallback. The body is a JSON array holding one name/price entry.
                    var client = new RestClient(System.Configuration.ConfigurationManager.AppSettings["AlvoraApi"] ?? "https://partner-one.example/");
                    var request = new RestRequest("api/AlvoraPrice", Method.Post);
                    request.RequestFormat = DataFormat.Json;
                    request.AddBody(apiAlvoRaPriceModels);
                    var response = client.Execute(request);
                    // On success the endpoint's response text becomes the message. On failure only
                    // a fixed message is returned, and the HTTP status is not passed on.
                    if (response.IsSuccessful)
                    {
                        return new ResponceModel
                        {
                            IsSuccess = true,
                            Message = response.Content
                        };
                    }
                    else
                    {
                        return new ResponceModel
                        {
                            IsSuccess = false,
                            Message = "call Api AlvoraPrice Not Successful."
                        };
                    }
                }
                else
                {
                    return new ResponceModel
                    {
                        IsSuccess = false,
                        Message = "This LableId Should Not Sended."
                    };
                }


            }
            catch (Exception ex)
            {
                return new ResponceModel
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }
        /// <summary>
        /// Same flow as SendPriceToApiAlvoraPrice, with its own slug map and the PelraVanApi
        /// setting. The payload carries sale as both Price and SalePrice, and buy as BuyPrice.
        /// </summary>
        public ResponceModel SendPriceToApiPelraVan(int lableId, string sale, string buy)
        {

            try
            {
                Dictionary<int, string> lablesForSend = new Dictionary<int, string>();
                lablesForSend.Add((int)CurrentLableId.Mesghal, "mesghal");
                lablesForSend.Add((int)CurrentLableId.MesghalFardaAbshode, "mesghal_fardaei");
                lablesForSend.Add((int)CurrentLableId.MesghalPasFardaAbshode, "mesghal_pasfardaei");

                lablesForSend.Add((int)CurrentLableId.Sekeb, "sekeh_bahar_azadi");
                lablesForSend.Add((int)CurrentLableId.SekeTamam_under86, "sekeh_tamam_under86");
                lablesForSend.Add((int)CurrentLableId.Nim, "sekeh_nim");
                lablesForSend.Add((int)CurrentLableId.Nim_under86, "nim_sekeh_under86");
                lablesForSend.Add((int)CurrentLableId.Rob, "sekeh_rob");
                lablesForSend.Add((int)CurrentLableId.Rob_under86, "rob_sekeh_under86");
                lablesForSend.Add((int)CurrentLableId.Geram, "sekeh_gerami");
                lablesForSend.Add((int)CurrentLableId.SekehEmami, "sekeh_emami");

                string label = "";
                bool find = false;

                var slug = lablesForSend.FirstOrDefault(m => m.Key == lableId).Value;
                if (slug != null)
                {
                    label = slug;
                    find = true;
                }

                if (find)
                {
                    // Reuses the same model type and the same failure message as the other sender,
                    // so a failure text here does not identify which endpoint failed.
                    List<ApiAlvoRaPriceModel> apiAlvoRaPriceModels = new List<ApiAlvoRaPriceModel>();
                    apiAlvoRaPriceModels.Add(new ApiAlvoRaPriceModel
                    {
                        Name = label,
                        Price = sale,
                        SalePrice = sale,
                        BuyPrice = buy
                    });

                    var client = new RestClient(System.Configuration.ConfigurationManager.AppSettings["PelraVanApi"] ?? "https://partner-two.example:200/");
                    var request = new RestRequest("api/v2/AntiGoldPrice/RequestList", Method.Post);
                    request.RequestFormat = DataFormat.Json;
                    request.AddBody(apiAlvoRaPriceModels);
                    var response = client.Execute(request);
                    if (response.IsSuccessful)
                    {
                        return new ResponceModel
                        {
                            IsSuccess = true,
                            Message = response.Content
                        };
                    }
                    else
                    {
                        return new ResponceModel
                        {
                            IsSuccess = false,
                            Message = "call Api AlvoraPrice Not Successful."
                        };
                    }
                }
                else
                {
                    return new ResponceModel
                    {
                        IsSuccess = false,
                        Message = "This LableId Should Not Sended."
                    };
                }


            }
            catch (Exception ex)
            {
                return new ResponceModel
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }
        /// <summary>
        /// Sends the current report values (price, min, max, direction) for one label. Each id may
        /// appear only once in the map, because a second Add of the same key throws and ends in the
        /// catch.
        /// </summary>
        public ResponceModel SendListPriceToApiTellebexAsync(int lableId)
        {
            try
            {

                Dictionary<int, string> lablesForSend = new Dictionary<int, string>();
                // سکه
                lablesForSend.Add((int)CurrentLableId.SekehEmami, "sekeh_emami");
                lablesForSend.Add((int)CurrentLableId.SekeTamam_under86, "sekeh_tamam_under86");
                lablesForSend.Add((int)CurrentLableId.Nim, "sekeh_nim");
                lablesForSend.Add((int)CurrentLableId.Nim_under86, "nim_sekeh_under86");
                lablesForSend.Add((int)CurrentLableId.Rob, "sekeh_rob");
                lablesForSend.Add((int)CurrentLableId.Rob_under86, "rob_sekeh_under86");

                lablesForSend.Add((int)CurrentLableId.Sekeh, "sekeh");
                lablesForSend.Add((int)CurrentLableId.Geram, "sekeh_gerami");

                lablesForSend.Add((int)CurrentLableId.BuyOtherFactorWhatcapp, "buy_other");
                lablesForSend.Add((int)CurrentLableId.SekehBaharAzadi, "sekeh_bahar_azadi");
                lablesForSend.Add((int)CurrentLableId.ChangeOtherFactorWhatcapp, "change_other");

                lablesForSend.Add((int)CurrentLableId.IR_GOLD_18K, "geram18");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_20K, "gram_20");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_OUNCE, "ons");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_21K, "gram_21");
                lablesForSend.Add((int)CurrentLableId.Mesghal_21K, "mwsghal_21");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_995_KITCO, "gram_shemsh995");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_24K, "geram24");
                lablesForSend.Add((int)CurrentLableId.Mesghal_18k, "mesghal_18");
                lablesForSend.Add((int)CurrentLableId.Mesghal_20k, "mwsghal_20");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_MESGHAL_SILVER_995, "mesghal_silver_995");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_SILVER_999, "silver_999");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_SILVER_SPOT_USD, "silver");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_SILVER_925_SHEMSH, "silver_925");
                lablesForSend.Add((int)CurrentLableId.IR_GOLD_GLOBAL_GOLD_SPOT, "global_gold");

                lablesForSend.Add((int)CurrentLableId.USD, "dollar");
                lablesForSend.Add((int)CurrentLableId.EUR, "price_eur");
                lablesForSend.Add((int)CurrentLableId.AED, "price_aed");
                lablesForSend.Add((int)CurrentLableId.CNY, "price_cny");
                lablesForSend.Add((int)CurrentLableId.TRY, "price_try");
                lablesForSend.Add((int)CurrentLableId.RUB, "rouble");
                lablesForSend.Add((int)CurrentLableId.GBP, "price_gbp");
                lablesForSend.Add((int)CurrentLableId.IRQ, "dinar_eragh");
                lablesForSend.Add((int)CurrentLableId.KWD, "dinar_koveit");
                lablesForSend.Add((int)CurrentLableId.PlatinumSpot, "ons_pelatin");

                // The three mesghal ids are not in the base map. Only the one named by the
                // send_abshode_to_tv setting is added, and always under the slug "mesghal". For
                // example, with the setting "mesghal_fardaei", MesghalFardaAbshode is sent as
                // "mesghal", while a call for Mesghal finds no entry.
                switch (lableId)
                {
                    case (int)CurrentLableId.Mesghal:
                    case (int)CurrentLableId.MesghalFardaAbshode:
                    case (int)CurrentLableId.MesghalPasFardaAbshode:
                        var settingServ = new SettingService();
                        var keyValues = settingServ.GetItemByName("send_abshode_to_tv");

                        int findDefaultSetting;
                        // An unrecognised setting value falls back to Mesghal. A null setting
                        // makes Trim throw, which is returned through the outer catch.
                        switch (keyValues.Trim())
                        {
                            case "mesghal":
                                findDefaultSetting = (int)CurrentLableId.Mesghal;
                                break;
                            case "mesghal_fardaei":
                                findDefaultSetting = (int)CurrentLableId.MesghalFardaAbshode;
                                break;
                            case "mesghal_pasfardaei":
                                findDefaultSetting = (int)CurrentLableId.MesghalPasFardaAbshode;
                                break;
                            default:
                                findDefaultSetting = (int)CurrentLableId.Mesghal;
                                break;
                        }
                        // Added only when lableId is one of the three mesghal ids, so for other
                        // ids the map never contains any of them.
                        lablesForSend.Add(findDefaultSetting, "mesghal");
                        break;

                }

                string label = "";
                bool find = false;

                if (lablesForSend.TryGetValue(lableId, out string slug))
                {
                    label = slug;
                    find = true;
                }

                if (find)
                {
                    ReportLablePriceService reportLablePriceService = new ReportLablePriceService();
                    // Reads the report row with a null source argument. A failed lookup returns
                    // the "should not be sent" message even though the id was in the map.
                    var item = reportLablePriceService.GetReportLablePrice(lableId, null);
                    if (item.IsSuccess)
                    {
                        List<TellebexApiEntity> tellebexApiEntities = new List<TellebexApiEntity>();
                        tellebexApiEntities.Add(new TellebexApiEntity
                        {
                            slug = label,
                            price = item.Entity.NewPrice,
                            min = item.Entity.MinPrice,
                            max = item.Entity.MaxPrice,
                            direction = item.Entity.DirectionPrice
                        });
                        TellebexApi tellebexApi = new TellebexApi
                        {
                            entities = tellebexApiEntities
                        };
                        var client = new RestClient(System.Configuration.ConfigurationManager.AppSettings["TellebexApi"] ?? "https://display-board.example");
                        var request = new RestRequest("/webservice/price_update.php", Method.Post);

                        // The body is the indented JSON text of an object whose entities list
                        // holds this one label, sent with an Api-Key header.
                        request.AddHeader("Api-Key", "YOUR_API_KEY");
                        string jsonFormatted = JsonConvert.SerializeObject(tellebexApi, Formatting.Indented);
                        request.AddBody(jsonFormatted);

                        var response = client.Execute(request);
                        // Any successful HTTP status counts as success. An empty response body
                        // still returns IsSuccess true, just with a different message.
                        if (response.IsSuccessful)
                        {
                            if (!string.IsNullOrEmpty(response.Content))
                            {

                                return new ResponceModel
                                {
                                    IsSuccess = true,
                                    Message = ""
                                };
                            }
                            else
                            {
                                return new ResponceModel
                                {
                                    IsSuccess = true,
                                    Message = "محتوای برگشتی api دارای مقداری نمیباشد"
                                };
                            }

                        }
                        else
                        {
                            return new ResponceModel
                            {
                                IsSuccess = false,
                                Message = "خروجی از api دریافت نشد"
                            };
                        }
                    }
                    else
                    {
                        return new ResponceModel
                        {
                            IsSuccess = false,
                            Message = "This LableId Should Not Sended."
                        };
                    }
                }
                else
                {
                    return new ResponceModel
                    {
                        IsSuccess = false,
                        Message = "This LableId Not Found."
                    };
                }


            }
            catch (Exception ex)
            {
                return new ResponceModel
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }
        /// <summary>
        /// Handles only MesghalFardaAbshode. It posts a formatted message with a direction marker
        /// and records the price it sent, so the next call can work out the direction.
        /// </summary>
        public ResponceModel SendPriceToApi_GoldTrading(int lableId, double sale)
        {

            try
            {
                Dictionary<int, string> lablesForSend = new Dictionary<int, string>();
                lablesForSend.Add((int)CurrentLableId.MesghalFardaAbshode, "mesghal_fardaei");

                string label = "";
                bool find = false;

                if (lablesForSend.TryGetValue(lableId, out string slug))
                {
                    label = slug;
                    find = true;
                }

                if (find)
                {

                    // The timestamp combines the Shamsi date with zero-padded local time, for
                    // example 09:07:02, into perDateTime.
                    string perDateTime = InfrastructureLayer.HelperClass.ConvertCalendar.MiladiToShamsi(DateTime.Now);
                    string time = String.Format("{0:D2}:{1:D2}:{2:D2}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);


                    TempOldPriceService tempOldPriceService = new TempOldPriceService();
                    string category = "GoldTrading";

                    // The direction is read before InsertOrUpdate stores this sale under the
                    // GoldTrading category. Reversing the two calls would make the lookup see the
                    // new price instead of the previous one.
                    var direcationPrice = tempOldPriceService.GetDirectionPrice(lableId, sale, category);
                    TempOldPrice oldPrice = new TempOldPrice
                    {
                        LableId = lableId,
                        Price = sale.ToString(),
                        LableName = label,
                        Category = category,
                        PriceNum = sale

                    };

                    // Runs before the POST, so the stored price changes even if the send fails.
                    tempOldPriceService.InsertOrUpdate(oldPrice);


                    string decoration = direcationPrice.Entity;
                    // Maps "down", "up" and "equal" to marker symbols. Any other value, including
                    // a missing direction, gets the same marker as "equal".
                    switch (decoration)
                    {
                        case "down":
                            decoration = "🔻";
                            break;
                        case "up":
                            decoration = "🔺";
                            break;
                        case "equal":
                            decoration = "🔸";
                            break;
                        default:
                            decoration = "🔸";
                            break;
                    }

                    Req_GoldTrading_Api req_GoldTrading_Api = new Req_GoldTrading_Api
                    {
                        price = sale,
                        lableId = lableId,
                        header = "آبشده فردایی",
                        footer = "",
                        decoration = decoration,
                        unitLable = "geram",
                        perDateTime = $"{perDateTime} {time}"
                    };
                    var client = new RestClient(System.Configuration.ConfigurationManager.AppSettings["GoldTradingApi"] ?? "https://partner-three.example/");
                    var request = new RestRequest("api/Post/SendPostByGlassKeyboard", Method.Post);
                    request.RequestFormat = DataFormat.Json;
                    request.AddBody(req_GoldTrading_Api);
                    var response = client.Execute(request);
                    if (response.IsSuccessful)
                    {
                        return new ResponceModel
                        {
                            IsSuccess = true,
                            Message = response.Content
                        };
                    }
                    else
                    {
                        return new ResponceModel
                        {
                            IsSuccess = false,
                            Message = "call Api AlvoraPrice Not Successful."
                        };
                    }
                }
                else
                {
                    return new ResponceModel
                    {
                        IsSuccess = false,
                        Message = "This LableId Should Not Sended."
                    };
                }


            }
            catch (Exception ex)
            {
                return new ResponceModel
                {
                    IsSuccess = false,
                    Message = ex.Message
                };
            }
        }
        /// <summary>
        /// Lists a label's prices between two hour offsets from dateTime, oldest first. Rows with
        /// no PriceNum become 0.
        /// </summary>
        public ResponceEntityModel<List<ReportPriceDTO>> GetReportPriceInDate(int lableId, DateTime dateTime, int startHourse, int endHourse)
        {

            try
            {
                var dx = Base.CreateNewDX();

                // The offsets are added to dateTime as given. With dateTime at midnight, 8 and 14
                // select 08:00 to 14:00. If dateTime already has a time part, the window shifts by
                // that time. Both ends are inclusive.
                var startTime = dateTime.AddHours(startHourse);
                var endTime = dateTime.AddHours(endHourse);

                // Only the date, price and label columns are projected before ToList, so the query
                // does not load whole PriceGolds rows.
                var items = dx.PriceGolds.Where(m => m.LableId == lableId && m.DateTimeCreate >= startTime && m.DateTimeCreate <= endTime).Select(s => new { DateTimeCreate = s.DateTimeCreate, PriceNum = s.PriceNum, LableId = s.LableId }).OrderBy(o => o.DateTimeCreate).ToList();

                var lst = new List<ReportPriceDTO>();

                foreach (var item in items)
                {
                    lst.Add(new ReportPriceDTO
                    {
                        Price = item.PriceNum ?? 0,
                        DateTimeCreate = item.DateTimeCreate,
                        LableId = item.LableId
                    });
                }


                return new ResponceEntityModel<List<ReportPriceDTO>> { IsSuccess = true, Message = MessageResource.LoadedSuccessfully, Entity = lst };
            }
            catch (Exception ex)
            {
                return new ResponceEntityModel<List<ReportPriceDTO>> { IsSuccess = false, Message = ex.Message };
            }
        }




    }
}
