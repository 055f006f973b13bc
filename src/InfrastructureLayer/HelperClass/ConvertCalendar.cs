/*
 * Extension methods that convert between a DateTime and a yyyy/MM/dd string in the Persian
 * calendar.
 */
using System;
using System.Globalization;

namespace InfrastructureLayer.HelperClass
{
    public static class ConvertCalendar
    {
        public static string MiladiToShamsi(this DateTime dateTime)
        {
            var calendar = new PersianCalendar();
            // Only the date is kept; the time of day is dropped.
            return string.Format("{0:0000}/{1:00}/{2:00}", calendar.GetYear(dateTime), calendar.GetMonth(dateTime), calendar.GetDayOfMonth(dateTime));
        }

        public static DateTime ShamsiToMiladi(this string persianDate)
        {
            var parts = persianDate.Split('/');
            // Returns midnight. Input needs three numeric parts separated by slashes, or Split and
            // Parse throw; an out-of-range month or day makes PersianCalendar throw.
            return new PersianCalendar().ToDateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), 0, 0, 0, 0);
        }
    }
}
