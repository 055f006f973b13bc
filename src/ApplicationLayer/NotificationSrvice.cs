/*
 * Queries the Notifications table through a new data context. One method checks whether any unread
 * notification exists. The other maps the notifications in a chosen read state to view models that
 * carry a Shamsi date string. Both swallow exceptions and return false or an empty list.
 */
namespace ApplicationLayer
{
    using DomainLayer;
    using InfrastructureLayer.HelperClass;
    using InfrastructureLayer.ViewModels.Notification;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class NotificationSrvice
    {
        public bool HasNotifications()
        {
            try
            {
                // Any single unread row makes this true.
                return Base.CreateNewDX().Notifications.Count(c => !c.IsRead) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// With the default isRead of false, only unread notifications are returned; pass true to
        /// get the read ones. Listing them does not change IsRead.
        /// </summary>
        public List<NotificationViewModel> GetNotifications(bool isRead = false)
        {
            try
            {
                DbDataContext context = Base.CreateNewDX();
                List<NotificationViewModel> list = new List<NotificationViewModel>();
                foreach (Notification notification in (from c in context.Notifications
                    where c.IsRead == isRead
                    select c).ToList())
                {
                    list.Add(new NotificationViewModel { Id = notification.Id, Title = notification.Title, Message = notification.Message, IsRead = notification.IsRead, PersianDateTime = ConvertCalendar.MiladiToShamsi(notification.DateTimeCreate) });
                }
                return list;
            }
            catch (Exception)
            {
                return new List<NotificationViewModel>();
            }
        }
    }
}
