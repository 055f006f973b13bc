namespace ApplicationLayer
{
    using DomainLayer;
    using InfrastructureLayer.Models.Responce;
    using InfrastructureLayer.Resource;
    using System;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Linq;

    public class OPS_Service
    {
        public ResponceModel CountUpState()
        {
            try
            {
                DbDataContext context = Base.CreateNewDX();
                DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                StateSite_OP _op = context.StateSite_OPs.FirstOrDefault<StateSite_OP>(f => (f.Date == date));
                if (_op != null)
                {
                    _op.Count += 1;
                }
                else
                {
                    context.StateSite_OPs.InsertOnSubmit(new StateSite_OP { Date = date, Count = 1 });
                }
                context.SubmitChanges();
                return new ResponceModel { IsSuccess = true };
            }
            catch (Exception exception)
            {
                return new ResponceModel { IsSuccess = false, Message = exception.Message };
            }
        }

        public ResponceModel Insert_User(User_OP model)
        {
            ResponceModel model2 = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                model.UserName = model.UserName.ToLower();
                if (context.User_OPs.FirstOrDefault<User_OP>(m => (m.UserName == model.UserName)) != null)
                {
                    model2.IsSuccess = false;
                    model2.Message = ErrorMessageResource.UserNameIsDuplicated;
                    return model2;
                }
                context.User_OPs.InsertOnSubmit(model);
                context.SubmitChanges();
                model2.IsSuccess = true;
                model2.Message = string.Format(ErrorMessageResource.Inserted_stringformat, "کاربر");
                return model2;
            }
            catch (Exception exception)
            {
                model2.IsSuccess = false;
                model2.Message = exception.Message;
                return model2;
            }
        }

        public ResponceModel Update_User(User_OP model)
        {
            ResponceModel model2 = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                User_OP _op = context.User_OPs.FirstOrDefault<User_OP>(m => (m.Id == model.Id));
                if (_op != null)
                {
                    model.UserName = model.UserName.ToLower();
                    if (context.User_OPs.FirstOrDefault<User_OP>(m => ((m.UserName == model.UserName) && (m.Id != model.Id))) != null)
                    {
                        model2.IsSuccess = false;
                        model2.Message = ErrorMessageResource.UserNameIsDuplicated;
                        return model2;
                    }
                    _op.UserName = model.UserName;
                    _op.Password = model.Password;
                    _op.FName = model.FName;
                    _op.LName = model.LName;
                    _op.Phone = model.Phone;
                    _op.OfficeNember = model.OfficeNember;
                    _op.OfficeAddress = model.OfficeAddress;
                    _op.Description = model.Description;
                    _op.ValidUntilDate = model.ValidUntilDate;
                    _op.Validated = model.Validated;
                    context.SubmitChanges();
                    model2.IsSuccess = true;
                    model2.Message = string.Format(ErrorMessageResource.Edited_stringformat, "کاربر");
                }
                else
                {
                    model2.IsSuccess = false;
                    model2.Message = ErrorMessageResource.NotFoundRecord;
                }
                return model2;
            }
            catch (Exception)
            {
                model2.IsSuccess = false;
                model2.Message = ErrorMessageResource.Catch;
                return model2;
            }
        }

        public ResponceModel Delete_User(long id)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                User_OP entity = context.User_OPs.FirstOrDefault<User_OP>(m => (m.Id == id));
                if (entity == null)
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                    return model;
                }
                context.User_OPs.DeleteOnSubmit(entity);
                context.SubmitChanges();
                model.IsSuccess = true;
                model.Message = string.Format(ErrorMessageResource.Deleted_stringformat, "کاربر");
                return model;
            }
            catch (Exception)
            {
                model.IsSuccess = false;
                model.Message = ErrorMessageResource.Catch;
                return model;
            }
        }

        public ResponceEntityModel<User_OP> GetById_User(long id)
        {
            ResponceEntityModel<User_OP> model = new ResponceEntityModel<User_OP>();
            try
            {
                User_OP _op2 = Base.CreateNewDX().User_OPs.FirstOrDefault<User_OP>(m => (m.Id == id));
                if (_op2 == null)
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                    return model;
                }
                model.Entity = _op2;
                model.IsSuccess = true;
                model.Message = "";
                return model;
            }
            catch (Exception)
            {
                model.IsSuccess = false;
                model.Message = ErrorMessageResource.Catch;
                return model;
            }
        }

        public ResponceEntityModel<User_OP> GetByUserName_User(string userName)
        {
            ResponceEntityModel<User_OP> model = new ResponceEntityModel<User_OP>();
            try
            {
                User_OP _op2 = Base.CreateNewDX().User_OPs.FirstOrDefault<User_OP>(m => (m.UserName == userName));
                if (_op2 == null)
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                    return model;
                }
                model.Entity = _op2;
                model.IsSuccess = true;
                model.Message = "";
                return model;
            }
            catch (Exception)
            {
                model.IsSuccess = false;
                model.Message = ErrorMessageResource.Catch;
                return model;
            }
        }

        public ResponceEntityModel<List<User_OP>> GetAll_User()
        {
            ResponceEntityModel<List<User_OP>> model = new ResponceEntityModel<List<User_OP>>();
            try
            {
                List<User_OP> list = Base.CreateNewDX().User_OPs.ToList<User_OP>();
                model.Entity = list;
                model.IsSuccess = true;
                model.Message = "";
                return model;
            }
            catch (Exception)
            {
                model.IsSuccess = false;
                model.Message = ErrorMessageResource.Catch;
                return model;
            }
        }

        public ResponceModel Login(string userName, string Password)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                User_OP _op = context.User_OPs.FirstOrDefault<User_OP>(m => ((m.UserName == userName) && (m.Password == Password)));
                if (_op == null)
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.Username_or_password_is_wrong;
                    return model;
                }
                if (_op.IsLogin)
                {
                    model.IsSuccess = false;
                    model.Message = "شخص دیگری با این نام کاربری وارد شده است.";
                    return model;
                }
                if (!_op.Validated)
                {
                    model.IsSuccess = false;
                    model.Message = "ثبت نام شما هنوز توسط مدیریت تایید نشده است.";
                    return model;
                }
                if (DateTime.Now.Date > _op.ValidUntilDate.Date)
                {
                    model.IsSuccess = false;
                    model.Message = "اعتبار اکانت شما به پایان رسیده است.";
                    return model;
                }
                string str = Guid.NewGuid().ToString();
                _op.Token = str;
                context.SubmitChanges();
                model.IsSuccess = true;
                model.Message = str;
                return model;
            }
            catch (Exception)
            {
                model.IsSuccess = false;
                model.Message = ErrorMessageResource.Catch;
                return model;
            }
        }

        public ResponceModel UpdateStatusLoginUser(bool isLogin, string userName)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                User_OP _op = context.User_OPs.FirstOrDefault<User_OP>(m => (m.UserName == userName));
                if (_op != null)
                {
                    _op.IsLogin = isLogin;
                    context.SubmitChanges();
                    model.IsSuccess = true;
                    model.Message = "";
                    return model;
                }
                model.IsSuccess = false;
                model.Message = "Record Not Found.";
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }

        public ResponceModel OfflineAllUser()
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                foreach (User_OP _op in context.User_OPs.Where<User_OP>(m => m.IsLogin).ToList<User_OP>())
                {
                    _op.IsLogin = false;
                }
                context.SubmitChanges();
                model.IsSuccess = true;
                model.Message = "";
                return model;
            }
            catch (Exception exception)
            {
                model.IsSuccess = false;
                model.Message = exception.Message;
                return model;
            }
        }
    }
}
