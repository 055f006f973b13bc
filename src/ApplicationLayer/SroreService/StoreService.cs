/*
 * Manages stores and their per-store label price rows through a LINQ to SQL style data context
 * that queues changes with InsertOnSubmit or DeleteOnSubmit and saves them with SubmitChanges.
 * Each method gets its own context from Base.CreateNewDX. Creating a store seeds one
 * StoreLablePrice per LablePrice. GetAllStoreLablePrice, UpdateLablePriceChange and
 * GetHobabLablePriceStore then read or edit those rows. Delete removes them along with the store's
 * StoreApis and detaches its Channels. Most methods report errors through IsSuccess and Message
 * instead of throwing, while GetHobabLablePriceStore returns null.
 */
using DomainLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using InfrastructureLayer.Models.Responce;
namespace ApplicationLayer.SroreService
{
    public class StoreService
    {
        /// <summary>
        /// An Id of 0 means a new store. Any other Id updates the matching row, or reports failure
        /// if none matches. Only FaName, Phone, Address and CityId are taken from the request.
        /// </summary>
        public ResponceModel InsertOrUpdate(Store reqModel)
        {
            var response = new ResponceModel();
            try
            {
                var context = DomainLayer.Base.CreateNewDX();
                if (reqModel.Id == 0)
                {
                    // A new entity is built rather than inserting reqModel. As a result, a new
                    // store always gets the current time as CreateDate and IsDelete false,
                    // whatever the request holds.
                    var store = new Store
                    {
                       
                        FaName = reqModel.FaName,
                        Phone = reqModel.Phone,
                        Address = reqModel.Address,
                        CityId = reqModel.CityId,                  
                    CreateDate = DateTime.Now,
                     IsDelete =false
                    };
                    context.Stores.InsertOnSubmit(store);
                    // This first SubmitChanges saves the store before the seeded rows below copy
                    // store.Id as their StoreId.
                    context.SubmitChanges();
                    //insert LablePrices with relational store id
                    List<StoreLablePrice> storeLablePrices = new List<StoreLablePrice>();
                    // Seeds one row per LablePrice in OrderIndex order, copying its name and
                    // OrderIndex. Each row starts with zero buy and sale changes, is shown in the
                    // store panel, and has StatusLable 1 and PriceSourceId 1. For example, three
                    // label prices give the new store three StoreLablePrice rows.
                    foreach (var item in context.LablePrices.OrderBy(o=>o.OrderIndex).ToList())
                    {
                        storeLablePrices.Add(new StoreLablePrice
                        {
                            CustomName = item.FaName,
                            LablePriceId = item.Id,
                            OrderIndex = item.OrderIndex,
                            PriceChangesBuy = 0,
                            PriceChangesSale = 0,
                            ShowInStorePanel = true,
                            StatusLable = 1,
                            StoreId = store.Id,
                            PriceSourceId =1
                        });
                    }
                    context.StoreLablePrices.InsertAllOnSubmit(storeLablePrices);
                    // This is a separate submit from the store insert, so if it throws, the catch
                    // reports the exception message after the store row was already submitted.
                    context.SubmitChanges();
                    response.IsSuccess =true;
                    response.Message = "اطلاعات با موفقیت درج شدند.";
                }
                else
                {
                    // This lookup does not filter on IsDelete, unlike GetAll and GetById.
                    var model = context.Stores.FirstOrDefault(m => m.Id == reqModel.Id);
                    if (model != null)
                    {
                        model.FaName = reqModel.FaName;
                        model.CityId = reqModel.CityId;
                      
                        model.Phone = reqModel.Phone;
                        model.Address = reqModel.Address;
                        // CreateDate and IsDelete keep their stored values on update.
                        context.SubmitChanges();
                        response.IsSuccess = true;
                        response.Message = "اطلاعات با موفقیت ویرایش شدند.";
                    }
                    else
                    {
                        response.IsSuccess = false;
                        response.Message = "در پیدا کردن آیتم خطایی رخ داده است.";
                    }
                }
                return response;
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                // The exception's own message is passed back to the caller as the response
                // message.
                response.Message = ex.Message;
                return response;
            }
        }
        public ResponceEntityModel<List<Store>> GetAll()
        {
            var response = new ResponceEntityModel<List<Store>>();
            try
            {
                    var context = DomainLayer.Base.CreateNewDX();
                    // Only stores with IsDelete false are listed, in no particular order.
                    var model = context.Stores.Where(m=>m.IsDelete==false).ToList();
                    response.Entity = model;
                response.IsSuccess = true;
                response.Message = "";
                
                return response;
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                response.Message = ex.Message;
                return response;
            }
        }

        public ResponceEntityModel<Store> GetById(int id)
        {
            var response = new ResponceEntityModel<Store>();
            try
            {
                var context = DomainLayer.Base.CreateNewDX();
                // A store with IsDelete true is treated the same as a missing one.
                var model = context.Stores.FirstOrDefault(m => m.Id == id && m.IsDelete == false);
                if (model == null)
                {
                   
                    // On not found, Entity is null and IsSuccess is false.
                    response.Entity = model;
                    response.IsSuccess = false;
                    response.Message = $"فروشگاه پیدا نشد.";
                    return response;
                }
               
                response.Entity = model;
                response.IsSuccess = true;
                response.Message = "";
                return response;
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                response.Message = ex.Message;
                return response;
            }

        }

        /// <summary>
        /// Removes the store row itself rather than setting IsDelete, and finds it whatever its
        /// IsDelete value.
        /// </summary>
        public ResponceModel Delete(int id)
        {
            var response = new ResponceModel();
            try
            {
                var context = DomainLayer.Base.CreateNewDX();
                var model = context.Stores.FirstOrDefault(m => m.Id == id);
                if (model == null)
                {
                    response.IsSuccess = false;
                    response.Message = $"فروشگاه پیدا نشد.";
                    return response;
                }
                // These deletes and the Channel updates are only queued. The single SubmitChanges
                // below applies them together with the store deletion.
                var storeLablePrices = context.StoreLablePrices.Where(m => m.StoreId == id).ToList();
                context.StoreLablePrices.DeleteAllOnSubmit(storeLablePrices);
                //update relational store id channel
                foreach (var item in context.Channels.Where(m=>m.StoreId==id).ToList())
                {
                    // Channels are kept but lose their link to the store.
                    item.StoreId = null;
                }
                //deleted relation store Api
                var storeApis = context.StoreApis.Where(m => m.StoreId == id).ToList();
                context.StoreApis.DeleteAllOnSubmit(storeApis);

                context.Stores.DeleteOnSubmit(model);
                context.SubmitChanges();
                response.IsSuccess = true;
                response.Message = "فروشگاه حذف گردید.";
                return response;
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                response.Message = ex.Message;
                return response;
            }

        }
        public ResponceEntityModel<List<StoreLablePrice>> GetAllStoreLablePrice( int storeId,bool? showInStorePanel)
        {
            var response = new ResponceEntityModel<List<StoreLablePrice>>();
            try
            {
                var context = DomainLayer.Base.CreateNewDX();
                // A null showInStorePanel returns every row of the store, while true or false
                // keeps only rows with that value. Rows come back in OrderIndex order, the same
                // order used when seeding.
                var model = context.StoreLablePrices.Where(m=>m.StoreId==storeId && (showInStorePanel == null || m.ShowInStorePanel == showInStorePanel)).OrderBy(m=>m.OrderIndex).ToList();
                
                response.Entity = model;
                response.IsSuccess = true;
                response.Message = "";
                return response;
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                response.Message = ex.Message;
                return response;
            }
        }
     
        public ResponceModel UpdateLablePriceChange(StoreLablePrice storeLablePrice)
        {
            var response = new ResponceModel();
            try
            {
                var context = DomainLayer.Base.CreateNewDX();
                // The row is matched by its Id alone, so the StoreId and LablePriceId of the
                // argument play no part.
                var model = context.StoreLablePrices.FirstOrDefault(m => m.Id == storeLablePrice.Id );
                if (model != null)
                {
                    // Only CustomName, the two price changes, StatusLable and PriceSourceId are
                    // copied. ShowInStorePanel and OrderIndex keep their stored values.
                    model.CustomName = storeLablePrice.CustomName;
                    model.PriceChangesSale = storeLablePrice.PriceChangesSale;
                    model.PriceChangesBuy = storeLablePrice.PriceChangesBuy;
                    model.StatusLable = storeLablePrice.StatusLable;

                    model.PriceSourceId = storeLablePrice.PriceSourceId;
                    context.SubmitChanges();
                    response.IsSuccess = true;
                    response.Message = "اطلاعات با موفقیت ویرایش شدند.";
                }
                else
                {
                    response.IsSuccess = false;
                    response.Message = "در پیدا کردن آیتم خطایی رخ داده است.";
                }
                return response;
            }
            catch (Exception ex)
            {
                response.IsSuccess = false;
                response.Message = ex.Message;
                return response;
            }
        }
      
        public StoreLablePrice GetHobabLablePriceStore(int storeId,int lableId)
        {
            try
            {
                var context = DomainLayer.Base.CreateNewDX();
                // Finds the row for one store and label price pair. Null comes back both when no
                // row matches and when the query throws, so callers cannot tell the two apart.
                StoreLablePrice result = context.StoreLablePrices.FirstOrDefault(m => m.LablePriceId == lableId && m.StoreId == storeId);
                return result;
            }
            catch (Exception)
            {
                return null;
            }

        }
      
    }
    
}
