/*
 * Message texts shown to users, held as constants.
 */
namespace InfrastructureLayer.Resource
{
    /// <summary>
    /// Being const, each value is copied into callers at compile time. An assembly built against an
    /// old value keeps it until it is rebuilt.
    /// </summary>
    public static class MessageResource
    {
        public const string LoadedSuccessfully = "اطلاعات با موفقیت بارگذاری شد.";
        public const string SuccessEdit = "اطلاعات با موفقیت ویرایش شد.";
        public const string SuccessInsert = "اطلاعات با موفقیت ثبت شد.";
        public const string SeccessDelete = "اطلاعات با موفقیت حذف شد.";
        /// <summary>
        /// Same text as ErrorMessageResource.Catch, and NotFoundRecord is likewise repeated in both
        /// classes. Editing one copy leaves the other unchanged.
        /// </summary>
        public const string Catch = "در انجام عملیات خطایی رخ داده است.";
        public const string NotFoundRecord = "رکوردی یافت نشد.";
        public const string NotFount = "موردی یافت نشد.";
        public const string NotValidUserNameOrPassword = "نام کاربری یا کلمه عبور معتبر نمیباشد.";
    }

    public static class ErrorMessageResource
    {
        public const string InsertedInDb = "اطلاعات در پایگاه داده ثبت شد.";
        public const string NotFoundRecord = "رکوردی یافت نشد.";
        public const string UserNameIsDuplicated = "این نام کاربری قبلا ثبت شده است.";
        /// <summary>
        /// Each of these three takes one {0} slot for string.Format; calling it with no argument
        /// throws FormatException.
        /// </summary>
        public const string Inserted_stringformat = "{0} با موفقیت ثبت شد.";
        public const string Edited_stringformat = "{0} با موفقیت ویرایش شد.";
        public const string Deleted_stringformat = "{0} با موفقیت حذف شد.";
        public const string Catch = "در انجام عملیات خطایی رخ داده است.";
        public const string Username_or_password_is_wrong = "نام کاربری یا کلمه عبور اشتباه است.";
    }
}
