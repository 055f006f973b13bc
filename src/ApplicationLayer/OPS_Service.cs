/*
 * Keeps a daily visit counter and manages User_OP accounts: creating, editing, deleting and
 * reading users, logging in, and the per-user IsLogin flag. Each method opens its own context from
 * Base.CreateNewDX and reports outcomes through ResponceModel or ResponceEntityModel instead of
 * throwing. Insert_User and Update_User store user names lowercased, but Login, GetByUserName_User
 * and UpdateStatusLoginUser compare the given name as passed, without lowercasing it. Login
 * refuses a user whose IsLogin is set. Login does not set that flag; UpdateStatusLoginUser sets or
 * clears it, and OfflineAllUser clears it for everyone.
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

    public class OPS_Service
    {
        /// <summary>
        /// Increments the counter row for today's date, or creates it with Count 1 on the first
        /// call of the day. For example, two calls on the same day leave Count at 2.
        /// </summary>
        public ResponceModel CountUpState()
        {
            try
            {
                DbDataContext context = Base.CreateNewDX();
                // The date has no time part, so every call on the same local day matches one row;
                // the day boundary follows the server's local clock.
                DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                StateSite_OP stateSite = context.StateSite_OPs.FirstOrDefault(f => f.Date == date);
                if (stateSite != null)
                {
                    stateSite.Count += 1;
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

        /// <summary>
        /// Lowercases UserName on the passed object itself, so the caller's instance changes, then
        /// refuses the insert if any stored user already has that name. The passed object is what
        /// gets inserted. A null UserName throws, and the exception message is returned.
        /// </summary>
        public ResponceModel Insert_User(User_OP model)
        {
            ResponceModel result = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                model.UserName = model.UserName.ToLower();
                if (context.User_OPs.FirstOrDefault(m => m.UserName == model.UserName) != null)
                {
                    result.IsSuccess = false;
                    result.Message = ErrorMessageResource.UserNameIsDuplicated;
                    return result;
                }
                context.User_OPs.InsertOnSubmit(model);
                context.SubmitChanges();
                result.IsSuccess = true;
                result.Message = string.Format(ErrorMessageResource.Inserted_stringformat, "کاربر");
                return result;
            }
            catch (Exception exception)
            {
                result.IsSuccess = false;
                result.Message = exception.Message;
                return result;
            }
        }

        /// <summary>
        /// Loads the stored user by Id and copies ten fields from model, including Password,
        /// ValidUntilDate and Validated; IsLogin and Token keep their stored values. Any failure
        /// returns the generic Catch message rather than the exception text.
        /// </summary>
        public ResponceModel Update_User(User_OP model)
        {
            ResponceModel result = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                User_OP user = context.User_OPs.FirstOrDefault(m => m.Id == model.Id);
                if (user != null)
                {
                    model.UserName = model.UserName.ToLower();
                    // The duplicate check excludes this user's own Id, so saving without changing
                    // the name passes.
                    if (context.User_OPs.FirstOrDefault(m => m.UserName == model.UserName && m.Id != model.Id) != null)
                    {
                        result.IsSuccess = false;
                        result.Message = ErrorMessageResource.UserNameIsDuplicated;
                        return result;
                    }
                    user.UserName = model.UserName;
                    user.Password = model.Password;
                    user.FName = model.FName;
                    user.LName = model.LName;
                    user.Phone = model.Phone;
                    user.OfficeNember = model.OfficeNember;
                    user.OfficeAddress = model.OfficeAddress;
                    user.Description = model.Description;
                    user.ValidUntilDate = model.ValidUntilDate;
                    user.Validated = model.Validated;
                    context.SubmitChanges();
                    result.IsSuccess = true;
                    result.Message = string.Format(ErrorMessageResource.Edited_stringformat, "کاربر");
                }
                else
                {
                    result.IsSuccess = false;
                    result.Message = ErrorMessageResource.NotFoundRecord;
                }
                return result;
            }
            catch (Exception)
            {
                result.IsSuccess = false;
                result.Message = ErrorMessageResource.Catch;
                return result;
            }
        }

        /// <summary>
        /// Removes the user with this Id. A missing Id returns NotFoundRecord without writing, and
        /// any failure, including one from SubmitChanges, gives the generic Catch message.
        /// </summary>
        public ResponceModel Delete_User(long id)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                User_OP entity = context.User_OPs.FirstOrDefault(m => m.Id == id);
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

        /// <summary>
        /// Returns the user with this Id or NotFoundRecord. The entity comes from a context that is
        /// not kept, so edits to it are saved here only by passing it back to Update_User.
        /// </summary>
        public ResponceEntityModel<User_OP> GetById_User(long id)
        {
            ResponceEntityModel<User_OP> model = new ResponceEntityModel<User_OP>();
            try
            {
                User_OP user = Base.CreateNewDX().User_OPs.FirstOrDefault(m => m.Id == id);
                if (user == null)
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                    return model;
                }
                model.Entity = user;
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

        /// <summary>
        /// Matches userName exactly as given; no lowercasing is applied here.
        /// </summary>
        public ResponceEntityModel<User_OP> GetByUserName_User(string userName)
        {
            ResponceEntityModel<User_OP> model = new ResponceEntityModel<User_OP>();
            try
            {
                User_OP user = Base.CreateNewDX().User_OPs.FirstOrDefault(m => m.UserName == userName);
                if (user == null)
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.NotFoundRecord;
                    return model;
                }
                model.Entity = user;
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

        /// <summary>
        /// Loads all users with no filter or ordering.
        /// </summary>
        public ResponceEntityModel<List<User_OP>> GetAll_User()
        {
            ResponceEntityModel<List<User_OP>> model = new ResponceEntityModel<List<User_OP>>();
            try
            {
                List<User_OP> list = Base.CreateNewDX().User_OPs.ToList();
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

        /// <summary>
        /// Checks four things in order: that the name and password match a row, that the user is
        /// not already marked logged in, that the account is validated, and that today is not past
        /// ValidUntilDate. The first check that fails decides the message. On success a new GUID
        /// string is saved as the user's Token and returned in Message, so Message carries the
        /// token rather than text.
        /// </summary>
        public ResponceModel Login(string userName, string Password)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                // The password is compared to the stored value as is, so it must be in the same
                // form Insert_User or Update_User saved.
                User_OP user = context.User_OPs.FirstOrDefault(m => m.UserName == userName && m.Password == Password);
                if (user == null)
                {
                    model.IsSuccess = false;
                    model.Message = ErrorMessageResource.Username_or_password_is_wrong;
                    return model;
                }
                if (user.IsLogin)
                {
                    model.IsSuccess = false;
                    model.Message = "شخص دیگری با این نام کاربری وارد شده است.";
                    return model;
                }
                if (!user.Validated)
                {
                    model.IsSuccess = false;
                    model.Message = "ثبت نام شما هنوز توسط مدیریت تایید نشده است.";
                    return model;
                }
                // Only dates are compared, so with ValidUntilDate on a given day the user can
                // still log in all that day and is refused from the next day.
                if (DateTime.Now.Date > user.ValidUntilDate.Date)
                {
                    model.IsSuccess = false;
                    model.Message = "اعتبار اکانت شما به پایان رسیده است.";
                    return model;
                }
                // Each successful login replaces any earlier token.
                string token = Guid.NewGuid().ToString();
                user.Token = token;
                context.SubmitChanges();
                model.IsSuccess = true;
                model.Message = token;
                return model;
            }
            catch (Exception)
            {
                model.IsSuccess = false;
                model.Message = ErrorMessageResource.Catch;
                return model;
            }
        }

        /// <summary>
        /// Sets IsLogin for the user found by exact userName. A missing user returns a literal
        /// not-found text, and a failure returns the exception text.
        /// </summary>
        public ResponceModel UpdateStatusLoginUser(bool isLogin, string userName)
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                User_OP user = context.User_OPs.FirstOrDefault(m => m.UserName == userName);
                if (user != null)
                {
                    user.IsLogin = isLogin;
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

        /// <summary>
        /// Clears IsLogin for every flagged user in one SubmitChanges call. With nobody logged in
        /// it still succeeds.
        /// </summary>
        public ResponceModel OfflineAllUser()
        {
            ResponceModel model = new ResponceModel();
            try
            {
                DbDataContext context = Base.CreateNewDX();
                // The IsLogin filter is part of the query, so only flagged users are loaded and
                // changed.
                foreach (User_OP user in context.User_OPs.Where(m => m.IsLogin).ToList())
                {
                    user.IsLogin = false;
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
