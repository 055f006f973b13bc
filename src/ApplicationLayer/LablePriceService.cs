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
        public ResponceModel Edite(LablePrice reqEntity)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                LablePrice price = context.LablePrices.FirstOrDefault<LablePrice>(m => (m.Id == reqEntity.Id));
                if (price != null)
                {
                    price.PriceChanges = reqEntity.PriceChanges;
                    price.PriceChangesBuy = reqEntity.PriceChangesBuy;
                    price.FaName = reqEntity.FaName;
                    price.FaNameInView = reqEntity.FaNameInView;
                    price.StatusLable = reqEntity.StatusLable;
                    price.PriceFluctuation = reqEntity.PriceFluctuation;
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

        public ResponceEntityModel<LablePrice> GetById(int id)
        {
            ResponceEntityModel<LablePrice> model = new ResponceEntityModel<LablePrice>();
            try
            {
                LablePrice entity = Base.CreateNewDX().LablePrices.FirstOrDefault<LablePrice>(m => (m.Id == id));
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

        public ResponceEntityModel<List<LablePrice>> GetAll()
        {
            ResponceEntityModel<List<LablePrice>> model = new ResponceEntityModel<List<LablePrice>>();
            try
            {
                List<LablePrice> list = (from m in Base.CreateNewDX().LablePrices
                    orderby m.OrderIndex
                    select m).ToList<LablePrice>();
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

        public ResponceEntityModel<List<LablePrice>> GetByListId(List<int> ids)
        {
            ResponceEntityModel<List<LablePrice>> model = new ResponceEntityModel<List<LablePrice>>();
            try
            {
                List<LablePrice> source = (from m in Base.CreateNewDX().LablePrices
                    orderby m.OrderIndex
                    select m).ToList<LablePrice>();
                List<LablePrice> list2 = new List<LablePrice>();
                foreach (int num in ids)
                {
                    LablePrice price = source.FirstOrDefault<LablePrice>(m => m.Id == num);
                    if (price != null)
                    {
                        list2.Add(price);
                    }
                }
                model.IsSuccess = true;
                model.Entity = list2;
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        public ResponceModel SetChangePrice(int lableId, int price)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                LablePrice price2 = context.LablePrices.FirstOrDefault<LablePrice>(m => (m.Id == lableId));
                if (price2 != null)
                {
                    price2.PriceChanges = price;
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

        public async Task<ResponceModel> SetStatus(int lableId, int statusId)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                LablePrice price = context.LablePrices.FirstOrDefault<LablePrice>(m => (m.Id == lableId));
                if (price != null)
                {
                    price.StatusLable = statusId;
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

        public async Task<ResponceModel> SetStatusForAll(int statusLable)
        {
            try
            {
                using (DbDataContext context = Base.CreateNewDX())
                {
                    context.LablePrices.ToList<LablePrice>().ForEach(m =>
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
