/*
 * Reads and writes named settings stored as rows of the data context's Items table, matched by
 * exact ItemName. Each call opens its own context through Base.CreateNewDX, so nothing is shared
 * between calls.
 */
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using System;
using System.Linq;

namespace ApplicationLayer
{
    public class SettingService
    {
        public string GetItemByName(string itemName)
        {
            // A missing item and a failed query both yield an empty string, so callers cannot tell
            // them apart.
            try
            {
                var returnValue = Base.CreateNewDX().Items.FirstOrDefault(m => m.ItemName == itemName);
                if (returnValue != null)
                {
                    return returnValue.ItemValue;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }
        public ResponceModel SetValueForItem(string itemName, string itemValue)
        {
            ResponceModel returnValue = new ResponceModel();
            try
            {
                var dx = Base.CreateNewDX();
                var item = dx.Items.FirstOrDefault(m => m.ItemName == itemName);
                // Only an existing item is changed; an unknown name is reported as a failure and
                // no row is created for it.
                if (item != null)
                {
                    item.ItemValue = itemValue;
                    dx.SubmitChanges();
                    returnValue.IsSuccess = true;
                    returnValue.Message = "✅ عملیات با موفقیت انجام شد.";
                    return returnValue;
                }
                returnValue.IsSuccess = false;
                returnValue.Message = "⚠️ موردی یافت نشد.";
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.IsSuccess = false;
                returnValue.Message = ex.Message;
                return returnValue;
            }
        }
    }
}
