/*
 * Manages store API records and their per-day usage logs, opening a fresh data context in every
 * call. Records are added, looked up by id, by owning store or by token, and have their expiry
 * date set from a calendar string. InsertOrUpdateStoreApiLog keeps one log row per API per day
 * that counts requests and collects distinct client IPs. Errors are caught and turned into a
 * failed response with a MessageResource text, or into null for GetByToken; only the log method
 * passes on the raw exception message.
 */
using DomainLayer;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationLayer
{
    public class StoreApiService
    {
        public ResponceModel Insert(StoreApi storeApi)
        {
            ResponceModel rm = new ResponceModel();
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                // Any save error, including a constraint violation, is reduced to the generic
                // Catch message and the exception detail is dropped.
                dx.StoreApis.InsertOnSubmit(storeApi);
                dx.SubmitChanges();
                rm.IsSuccess = true;
                rm.Message = MessageResource.SuccessInsert;
                return rm;
            }
            catch (Exception)
            {
                rm.IsSuccess = false;
                rm.Message = MessageResource.Catch;
                return rm;
            }
        }
        public ResponceEntityModel<StoreApi> GetInfoStoreApiById(int storeApiId)
        {
            ResponceEntityModel<StoreApi> rm = new ResponceEntityModel<StoreApi>();
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                // A missing id is not treated as an error: IsSuccess stays true with a null
                // Entity, so callers must check Entity.
                var storeApis = dx.StoreApis.FirstOrDefault(m => m.Id == storeApiId);
                rm.IsSuccess = true;
                rm.Message = MessageResource.LoadedSuccessfully;
                rm.Entity = storeApis;
                return rm;
            }
            catch (Exception)
            {
                rm.IsSuccess = false;
                rm.Message = MessageResource.Catch;
                return rm;
            }
        }
        public ResponceModel UpdateExpDate(int storeApiId, string perExpDate)
        {
            ResponceModel rm = new ResponceModel();
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                var api = dx.StoreApis.FirstOrDefault(m => m.Id == storeApiId);
                if (api != null)
                {
                    // If the conversion throws, nothing is saved and the Catch message is
                    // returned.
                    var mildaExpDate = ConvertCalendar.ShamsiToMiladi(perExpDate);
                    api.ExpireDate = mildaExpDate;
                    dx.SubmitChanges();
                    rm.IsSuccess = true;
                    rm.Message = MessageResource.SuccessEdit;
                    return rm;
                }
                rm.IsSuccess = false;
                rm.Message = MessageResource.NotFoundRecord;
                return rm;
            }
            catch (Exception)
            {
                rm.IsSuccess = false;
                rm.Message = MessageResource.Catch;
                return rm;
            }
        }
        public ResponceEntityModel<List<StoreApi>> GetAllStoreApis(int storeId)
        {
            ResponceEntityModel<List<StoreApi>> rm = new ResponceEntityModel<List<StoreApi>>();
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                var storeApis = dx.StoreApis.Where(m => m.StoreId == storeId).ToList();
                // An empty result is reported as a failure with NotFoundRecord and Entity left
                // unset, rather than as a successful empty list.
                if (storeApis.Count() != 0)
                {
                    rm.IsSuccess = true;
                    rm.Message = MessageResource.LoadedSuccessfully;
                    rm.Entity = storeApis;
                    return rm;
                }
                rm.IsSuccess = false;
                rm.Message = MessageResource.NotFoundRecord;
                return rm;
            }
            catch (Exception)
            {
                rm.IsSuccess = false;
                rm.Message = MessageResource.Catch;
                return rm;
            }
        }
        public StoreApi GetByToken(string token)
        {
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                // An unknown token and a query error both return null.
                var api = dx.StoreApis.FirstOrDefault(m => m.Token == token);
                return api;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public ResponceModel InsertOrUpdateStoreApiLog(int storeApiId, string clientIp)
        {
            ResponceModel rm = new ResponceModel();
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                List<string> clientIps = new List<string>();
                string clientIpJson = "";
                // The lookup key is the API id plus today's date from DateTime.Now.Date, so each
                // API gets a new log row on its first request of each local day.
                var storeApiLog = dx.StoreApiLogs.FirstOrDefault(m => m.StoreApiId == storeApiId && m.Date == DateTime.Now.Date);
                if (storeApiLog != null)
                {
                    // ClientIps holds a JSON array of distinct IP strings; it is read, extended
                    // only when clientIp is not already present, and written back whole.
                    clientIps = JsonConvert.DeserializeObject<List<string>>(storeApiLog.ClientIps);
                    var ip = clientIps.FirstOrDefault(f => f == clientIp);
                    if (ip == null)
                    {
                        clientIps.Add(clientIp);
                    }
                    clientIpJson = JsonConvert.SerializeObject(clientIps);
                    storeApiLog.ClientIps = clientIpJson;
                    // Every call counts as a request even when the IP is already listed; for
                    // example a row with IPs [A] and count 3 becomes [A, B] and 4 after a call
                    // from B, then stays [A, B] and becomes 5 after another call from A.
                    storeApiLog.NumberOfRequest = storeApiLog.NumberOfRequest + 1;
                    dx.SubmitChanges();
                    rm.IsSuccess = true;
                    rm.Message = MessageResource.SuccessInsert;
                }
                else
                {
                    // The first request of the day starts the row with a one-element IP array and
                    // a count of 1.
                    clientIps.Add(clientIp);
                    clientIpJson = JsonConvert.SerializeObject(clientIps);
                    StoreApiLog log = new StoreApiLog
                    {
                        StoreApiId = storeApiId,
                        Date = DateTime.Now.Date,
                        NumberOfRequest = 1,
                        ClientIps = clientIpJson
                    };
                    dx.StoreApiLogs.InsertOnSubmit(log);
                    dx.SubmitChanges();
                    rm.IsSuccess = true;
                    rm.Message = MessageResource.SuccessEdit;
                }
                return rm;
            }
            catch (Exception ex)
            { 
                rm.IsSuccess = false;
                rm.Message = ex.Message;
                return rm;
            }
        }
    }
}
