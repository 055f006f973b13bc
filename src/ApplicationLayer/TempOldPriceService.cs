/*
 * Keeps a temporary snapshot of earlier prices per label and category in TempOldPrices so that new
 * prices can be compared against it. InsertOrUpdate records a snapshot, GetDirectionPrice compares
 * a given number with the snapshot's PriceNum, GetDisputPriceTempAndNewPrice compares the newest
 * PriceGolds entry for a label with the snapshot's Price text, and ClearTemp empties the table. A
 * snapshot must exist before either comparison reports anything but its fallback value.
 */
using System;
using System.Linq;
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Helper;
using InfrastructureLayer.HelperClass;

namespace ApplicationLayer
{
    public class TempOldPriceService
    {
        public ResponceModel InsertOrUpdate(TempOldPrice reqEntity)
        {
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                // LableId and Category together identify a snapshot; a match gets only Price and
                // PriceNum copied from reqEntity, otherwise reqEntity itself is inserted, and one
                // SubmitChanges saves either path.
                var resultToCheck = dx.TempOldPrices.FirstOrDefault(m => m.LableId == reqEntity.LableId && m.Category == reqEntity.Category);
                if (resultToCheck != null)
                {
                    resultToCheck.Price = reqEntity.Price;
                    resultToCheck.PriceNum = reqEntity.PriceNum;
                }
                else
                {
                    dx.TempOldPrices.InsertOnSubmit(reqEntity);
                }
                dx.SubmitChanges();
                return new ResponceModel() { IsSuccess = true };
            }
            catch (Exception ex)
            {
                return new ResponceModel()
                {
                    IsSuccess = false,
                    Message = $"~~~~~~~~~~~~~\r\n⚙️ TempOldPriceService-Insert\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~"
                };
            }
        }
        public ResponceEntityModel<string> GetDirectionPrice(int lableId, double newPrice , string tempCategory)
        {
            ResponceEntityModel<string> returnValue = new ResponceEntityModel<string>();
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                var resultToCheck = dx.TempOldPrices.FirstOrDefault(m => m.LableId == lableId && m.Category == tempCategory);
                if (resultToCheck != null)
                {
                    var oldPrice = resultToCheck.PriceNum;
                    // The comparison uses PriceNum, not the Price text: with a stored PriceNum of
                    // 100, a newPrice of 120 gives "up", 80 gives "down" and 100 gives "equal".
                    if (newPrice > oldPrice)
                    {
                        returnValue.IsSuccess = true;
                        returnValue.Entity = "up";
                    }
                    else if (newPrice < oldPrice)
                    {
                        returnValue.IsSuccess = true;
                        returnValue.Entity = "down";
                    }
                    else
                    {
                        returnValue.IsSuccess = true;
                        returnValue.Entity = "equal";
                    }
                }
                else
                {
                    // With no snapshot the result is marked failed but Entity is still "equal", so
                    // callers reading only Entity see no change.
                    returnValue.IsSuccess = false;
                    returnValue.Entity = "equal";
                    returnValue.Message = $"~~~~~~~~~~~~~\r\n⚙️ TempOldPriceService-GetDirectionPrice\r\n⚠️ {"موردی یافت نشد"}\r\n~~~~~~~~~~~~~";
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.IsSuccess = false;
                returnValue.Entity = "equal";
                returnValue.Message = $"~~~~~~~~~~~~~\r\n⚙️ TempOldPriceService-GetDirectionPrice\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return returnValue;
            }
        }
        public ResponceModel ClearTemp()
        {
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                // Every row is loaded and then deleted in a single submit, leaving the table
                // empty.
                var dataList = dx.TempOldPrices.ToList();
                dx.TempOldPrices.DeleteAllOnSubmit(dataList);
                dx.SubmitChanges();
                return new ResponceModel() { IsSuccess = true };
            }
            catch (Exception ex)
            {
                return new ResponceModel()
                {
                    IsSuccess = false,
                    Message = $"~~~~~~~~~~~~~\r\n⚙️ TempOldPriceService-ClearTemp\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~"
                };
            }
        }
        public float GetDisputPriceTempAndNewPrice(int lableId, string tempCategory)
        {
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                // Sorting by DateTimeCreate descending before the filtered FirstOrDefault picks
                // the most recently created PriceGolds row for this label.
                var newPrice = dx.PriceGolds.OrderByDescending(o => o.DateTimeCreate).FirstOrDefault(m => m.LableId == lableId);
                if (newPrice != null)
                {
                    var oldPrice = dx.TempOldPrices.FirstOrDefault(m => m.LableId == lableId && m.Category == tempCategory);
                    if (oldPrice != null)
                    {
                        // Both prices are stored as text and are parsed only after
                        // CheckStr.IsFloatOrIntOrDouble accepts them; a rejected value gives 0.
                        if (CheckStr.IsFloatOrIntOrDouble(newPrice.Price) && CheckStr.IsFloatOrIntOrDouble(oldPrice.Price))
                        {
                            float newerPrice = float.Parse(newPrice.Price);
                            float olderPrice = float.Parse(oldPrice.Price);
                            // The result is the absolute difference: a new "105.5" and an old
                            // "100" give 5.5, and swapping them also gives 5.5.
                            if (newerPrice >= olderPrice)
                            {
                                return newerPrice - olderPrice;
                            }
                            else
                            {
                                return olderPrice - newerPrice;
                            }
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                // A missing price, a missing snapshot, unparsable text and any error all return 0,
                // the same value that two equal prices give.
                return 0;
            }
        }
    }
}
