/*
 * Reads and updates LablePrice rows through LINQ to SQL data contexts from Base.CreateNewDX, and
 * wraps each outcome in a ResponceModel or ResponceEntityModel instead of throwing. Each method
 * opens its own context, so entities returned by the read methods belong to a separate context. An
 * update here reloads the row by Id, copies fields onto it and calls SubmitChanges; it does not
 * reuse a previously returned object. Caught exceptions put their message in Message with
 * IsSuccess false.
 */
namespace ApplicationLayer
{
    using DomainLayer;
    using InfrastructureLayer.Models.Responce;
    using InfrastructureLayer.Resource;
    using System;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Linq;
    using System.Threading.Tasks;

    public class LablePriceService
    {
        /// <summary>
        /// Loads the stored row matching reqEntity.Id and copies over only the six price, name,
        /// status and fluctuation fields, so OrderIndex and any other columns keep their stored
        /// values. A missing Id returns IsSuccess false with NotFoundRecord and writes nothing.
        /// </summary>
        public ResponceModel Edite(LablePrice reqEntity)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                LablePrice lable = context.LablePrices.FirstOrDefault(m => m.Id == reqEntity.Id);
                if (lable != null)
                {
                    lable.PriceChanges = reqEntity.PriceChanges;
                    lable.PriceChangesBuy = reqEntity.PriceChangesBuy;
                    lable.FaName = reqEntity.FaName;
                    lable.FaNameInView = reqEntity.FaNameInView;
                    lable.StatusLable = reqEntity.StatusLable;
                    lable.PriceFluctuation = reqEntity.PriceFluctuation;
                    // SubmitChanges writes the tracked row loaded above; reqEntity itself is never
                    // attached to this context.
                    context.SubmitChanges();
                    model.IsSuccess = true;
                    model.Message = ErrorMessageResource.InsertedInDb;
                }
                else
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                }
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        /// <summary>
        /// Returns the row in Entity with IsSuccess true, or NotFoundRecord when no row has that
        /// Id. Message is not assigned on success.
        /// </summary>
        public ResponceEntityModel<LablePrice> GetById(int id)
        {
            ResponceEntityModel<LablePrice> model = new ResponceEntityModel<LablePrice>();
            try
            {
                LablePrice entity = Base.CreateNewDX().LablePrices.FirstOrDefault(m => m.Id == id);
                if (entity != null)
                {
                    model.Entity = entity;
                    model.IsSuccess = true;
                }
                else
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                }
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        /// <summary>
        /// Returns every row sorted by ascending OrderIndex. An empty table still gives IsSuccess
        /// true with an empty list.
        /// </summary>
        public ResponceEntityModel<List<LablePrice>> GetAll()
        {
            ResponceEntityModel<List<LablePrice>> model = new ResponceEntityModel<List<LablePrice>>();
            try
            {
                List<LablePrice> list = (from m in Base.CreateNewDX().LablePrices
                    orderby m.OrderIndex
                    select m).ToList();
                model.IsSuccess = true;
                model.Entity = list;
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        /// <summary>
        /// Returns rows in the order of ids, not OrderIndex: the whole table is loaded once, then
        /// each id is looked up in memory. Ids with no matching row are skipped, and a repeated id
        /// adds the same row again, so ids [5, 2, 5] with rows 2 and 5 present yield row 5, row 2,
        /// row 5. A null ids list throws inside the try and comes back as IsSuccess false.
        /// </summary>
        public ResponceEntityModel<List<LablePrice>> GetByListId(List<int> ids)
        {
            ResponceEntityModel<List<LablePrice>> model = new ResponceEntityModel<List<LablePrice>>();
            try
            {
                List<LablePrice> lables = (from m in Base.CreateNewDX().LablePrices
                    orderby m.OrderIndex
                    select m).ToList();
                List<LablePrice> lablesInOrder = new List<LablePrice>();
                foreach (int id in ids)
                {
                    LablePrice lable = lables.FirstOrDefault(m => m.Id == id);
                    if (lable != null)
                    {
                        lablesInOrder.Add(lable);
                    }
                }
                model.IsSuccess = true;
                model.Entity = lablesInOrder;
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        /// <summary>
        /// Sets only PriceChanges on the row with lableId and leaves PriceChangesBuy and the other
        /// fields untouched. On success the message is the literal OK.
        /// </summary>
        public ResponceModel SetChangePrice(int lableId, int price)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                LablePrice lable = context.LablePrices.FirstOrDefault(m => m.Id == lableId);
                if (lable != null)
                {
                    lable.PriceChanges = price;
                    context.SubmitChanges();
                    model.IsSuccess = true;
                    model.Message = "OK";
                }
                else
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                }
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        /// <summary>
        /// Sets StatusLable to statusId on one row. The body runs synchronously before the task is
        /// returned. When no row matches, it returns a literal not-found text instead of the
        /// resource string.
        /// </summary>
        public async Task<ResponceModel> SetStatus(int lableId, int statusId)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                LablePrice lable = context.LablePrices.FirstOrDefault(m => m.Id == lableId);
                if (lable != null)
                {
                    lable.StatusLable = statusId;
                    context.SubmitChanges();
                    model.IsSuccess = true;
                    model.Message = "";
                    return model;
                }
                model.IsSuccess = false;
                model.Message = "not found record";
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        /// <summary>
        /// Loads every LablePrice row into memory, gives each the same statusLable and saves them
        /// all in one SubmitChanges call. An empty table still reports SuccessEdit.
        /// </summary>
        public async Task<ResponceModel> SetStatusForAll(int statusLable)
        {
            try
            {
                // Here the context is disposed by the using block after the changes are saved.
                using (DbDataContext context = Base.CreateNewDX())
                {
                    context.LablePrices.ToList().ForEach(m =>
                    {
                        m.StatusLable = statusLable;
                    });
                    context.SubmitChanges();
                }
                return new ResponceModel { IsSuccess = true, Message = MessageResource.SuccessEdit };
            }
            catch (Exception exception)
            {
                return new ResponceModel { IsSuccess = false, Message = exception.Message };
            }
        }
    }
}
