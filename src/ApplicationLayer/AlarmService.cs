/*
 * Stores and reads channel posts, their price labels and their alarms, and builds the list of
 * alarms due today. Each public method gets its own context from Base.CreateNewDX, commits with
 * SubmitChanges and turns any exception into a ResponceModel or ResponceEntityModel with IsSuccess
 * false and a message, so callers check a result instead of catching exceptions. Times are held as
 * minutes since midnight. UpdateAlarmToday turns the active AlarmPost rows into one AlarmToday row
 * per firing minute, and GetAlarmTodayByCounterTime later reads those rows for a given minute.
 * Deletes remove child rows before the parent, and DelereChannelPost reuses DeleteAlarm for each
 * alarm of a post.
 */
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationLayer
{
    /// <summary>
    /// Holds no fields. Each method gets its own context and submits on it, so no call depends on
    /// changes another call left pending.
    /// </summary>
    public class AlarmService
    {
        /// <summary>
        /// Inserts the given alarm as it is and submits at once. Any exception, including one
        /// raised when the database rejects the row, comes back as IsSuccess false with the
        /// exception message.
        /// </summary>
        public ResponceModel InsertAlarm(AlarmPost entity)
        {
            ResponceModel resualt = new ResponceModel();
            try
            {
                DbDataContext Dc = Base.CreateNewDX();
                Dc.AlarmPosts.InsertOnSubmit(entity);
                Dc.SubmitChanges();
                resualt.IsSuccess = true;
                resualt.Message = "Alarm Inserted";
                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Message = ex.Message;
                return resualt;
            }
        }

        /// <summary>
        /// Removes the rows that depend on the alarm before the alarm itself: first its day links,
        /// then its today entries, then the AlarmPost row. Each batch is submitted separately, so
        /// the rows that point at the alarm are gone before its own delete is sent.
        /// </summary>
        public ResponceModel DeleteAlarm(int alarmId)
        {
            ResponceModel resualt = new ResponceModel();

            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                List<AlarmPostDay> listAlarmPostDay = Dc.AlarmPostDays.Where(m => m.AlarmPostId == alarmId).ToList();

                // When the alarm has no day links, both the delete and its submit are skipped.
                if (listAlarmPostDay.Count != 0  )
                {
                    Dc.AlarmPostDays.DeleteAllOnSubmit(listAlarmPostDay);
                    Dc.SubmitChanges();
                }

                List<AlarmToday> listAlarmToday = Dc.AlarmTodays.Where(m => m.AlarmPostId == alarmId).ToList();

                if(listAlarmToday.Count != 0)
                {
                    Dc.AlarmTodays.DeleteAllOnSubmit(listAlarmToday);
                    Dc.SubmitChanges();
                }

                var alarmPost = Dc.AlarmPosts.FirstOrDefault(m => m.Id == alarmId);

                Dc.AlarmPosts.DeleteOnSubmit(alarmPost);
                Dc.SubmitChanges();

                resualt.IsSuccess = true;
                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Message = ex.Message;
                return resualt;
            }
        }

        /// <summary>
        /// Flips IsActive on the stored alarm. An unknown id leaves entity null, so reading
        /// IsActive throws and the catch returns IsSuccess false with the exception message.
        /// </summary>
        public ResponceModel ToggleActiveAlarm(int alarmId)
        {
            ResponceModel resualt = new ResponceModel();

            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                var entity = Dc.AlarmPosts.FirstOrDefault(m => m.Id == alarmId);

                if (entity.IsActive)
                {
                    entity.IsActive = false;
                }
                else
                {
                    entity.IsActive = true;
                }

                Dc.SubmitChanges();

                resualt.IsSuccess = true;
                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Message = ex.Message;
                return resualt;
            }
        }

        /// <summary>
        /// Returns every alarm whose ChannelPostId matches, whether active or not. On failure
        /// Entity is an empty list, not null.
        /// </summary>
        public ResponceEntityModel<List<AlarmPost>> GetListAlarmPostByPostId(int postId)
        {
            ResponceEntityModel<List<AlarmPost>> resualt = new ResponceEntityModel<List<AlarmPost>>();

            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                List<AlarmPost> listAlarmPost = Dc.AlarmPosts.Where(m => m.ChannelPostId == postId).ToList();
                resualt.IsSuccess = true;
                resualt.Entity = listAlarmPost;

                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Entity = new List<AlarmPost>();
                resualt.Message = ex.Message;

                return resualt;
            }
        }

        /// <summary>
        /// Picks the active alarms of posts with the given Type that apply at this moment. An alarm
        /// qualifies when today's weekday is among its AlarmPostDays and the current minute falls
        /// inside its start and end window. The filtering runs in memory after loading the matching
        /// alarms, and it does not look at ChannelPost.IsActive.
        /// </summary>
        public ResponceEntityModel<List<AlarmPost>> GetAlarmPostByType(int type)
        {
            ResponceEntityModel<List<AlarmPost>> resualt = new ResponceEntityModel<List<AlarmPost>>();

            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                List<AlarmPost> listAlarmPost = new List<AlarmPost>();
                var listAllAlarm = Dc.AlarmPosts.Where(m => m.ChannelPost.Type == type && m.IsActive).ToList();

                var dateTimeNow = DateTime.Now;
                // Minutes since midnight. For 09:15 this is 9*60+15 = 555, the same scale as
                // StartCounterTime and EndCounterTime.
                var currentTimeByCouterTime = (dateTimeNow.Hour * 60 + dateTimeNow.Minute);

                foreach (var item in listAllAlarm)
                {
                    // Weekdays are matched by the English name from DayOfWeek.ToString, such as
                    // "Monday". Both bounds are inclusive: with a window of 540 to 600 the alarm
                    // is kept at 555 on a listed day and dropped at 601. When start is greater
                    // than end, no minute satisfies both checks.
                    if (item.AlarmPostDays.FirstOrDefault(m => m.DayOfWeek.EnName == dateTimeNow.DayOfWeek.ToString()) != null && currentTimeByCouterTime >= item.StartCounterTime && currentTimeByCouterTime <= item.EndCounterTime)
                    {
                        listAlarmPost.Add(item);
                    }
                }

                resualt.IsSuccess = true;
                resualt.Entity = listAlarmPost;

                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Entity = new List<AlarmPost>();
                resualt.Message = ex.Message;

                return resualt;
            }
        }

        /// <summary>
        /// Reads the AlarmToday rows for one minute of the day, as filled by UpdateAlarmToday. On
        /// failure Entity is not set, unlike the list getters above, which return an empty list.
        /// </summary>
        public ResponceEntityModel<List<AlarmToday>> GetAlarmTodayByCounterTime(int counterTime)
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();
                var entity = Dc.AlarmTodays.Where(m => m.CounterTime == counterTime).ToList();
                return new ResponceEntityModel<List<AlarmToday>> { IsSuccess = true, Entity = entity };
            }
            catch (Exception ex)
            {
                return new ResponceEntityModel<List<AlarmToday>> { IsSuccess = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Tells a missing id, reported as "Not Found Record.", apart from an exception, reported
        /// with its message. Both cases give IsSuccess false.
        /// </summary>
        public ResponceEntityModel<AlarmPost> GetAlarmPostById(int id)
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                var entity = Dc.AlarmPosts.FirstOrDefault(m => m.Id == id);

                if (entity != null)
                {
                    return new ResponceEntityModel<AlarmPost> { IsSuccess = true, Entity = entity };
                }
                else
                {
                    return new ResponceEntityModel<AlarmPost> { IsSuccess = false, Message = "Not Found Record." };
                }
            }
            catch (Exception ex)
            {
                return new ResponceEntityModel<AlarmPost> { IsSuccess = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Returns every AlarmToday row, for all minutes.
        /// </summary>
        public ResponceEntityModel<List<AlarmToday>> GetAllAlarmToday()
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                List<AlarmToday> entity = Dc.AlarmTodays.ToList();

                if (entity != null)
                {
                    return new ResponceEntityModel<List<AlarmToday>> { IsSuccess = true, Entity = entity };
                }
                else
                {
                    return new ResponceEntityModel<List<AlarmToday>> { IsSuccess = false, Message = "Not Found Record." };
                }
            }
            catch (Exception ex)
            {
                return new ResponceEntityModel<List<AlarmToday>> { IsSuccess = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// Rebuilds today's schedule. It clears AlarmToday, then adds one row per firing minute for
        /// each alarm that is active, belongs to an active post and applies today. It has to run
        /// before GetAlarmTodayByCounterTime can return today's data. Each run replaces the
        /// previous schedule instead of adding to it.
        /// </summary>
        public ResponceModel UpdateAlarmToday()
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();
                // Step 1 : Remove All Alarm Today
                var listAlarmToday = Dc.AlarmTodays.ToList();
                Dc.AlarmTodays.DeleteAllOnSubmit(listAlarmToday);
                // The clear is submitted before any insert. Later inserts are each submitted on
                // their own, so an exception partway leaves the table empty or partly filled, and
                // the catch only reports the message.
                Dc.SubmitChanges();

                // Step 2 : Alarm Single
                var listAlarmSingle = Dc.AlarmPosts.Where(m => m.IsActive && m.AlarmType == 1 && m.InDate == DateTime.Now.Date && m.ChannelPost.IsActive).ToList();
                // Type 1 alarms fire once at CounterTimet, and only when InDate equals today's
                // date at midnight.
                foreach (var item in listAlarmSingle)
                {
                    Dc.AlarmTodays.InsertOnSubmit(new AlarmToday { AlarmPostId = item.Id, CounterTime = item.CounterTimet });
                    Dc.SubmitChanges();
                }

                // Step 3 : Alarm Daily
                var listAlarmDaily = Dc.AlarmPosts.Where(m => m.IsActive && m.AlarmType == 2 && m.ChannelPost.IsActive && m.AlarmPostDays.Any(a=>a.DayOfWeek.EnName == DateTime.Now.DayOfWeek.ToString()) == true).ToList();
                // Type 2 alarms fire once at CounterTimet on each weekday listed in their
                // AlarmPostDays.
                foreach (var item in listAlarmDaily)
                {
                    Dc.AlarmTodays.InsertOnSubmit(new AlarmToday { AlarmPostId = item.Id, CounterTime = item.CounterTimet });
                    Dc.SubmitChanges();
                }

                // Step 4 : Alarm Regular
                var listAlarRegular = Dc.AlarmPosts.Where(m => m.IsActive && m.AlarmType == 3 && m.ChannelPost.IsActive && m.AlarmPostDays.Any(a => a.DayOfWeek.EnName == DateTime.Now.DayOfWeek.ToString()) == true).ToList();
                // Type 3 alarms repeat every RepeatMinute minutes inside their start and end
                // window on the listed weekdays, giving several rows per alarm.
                foreach (var item in listAlarRegular)
                {
                    // Steps are counted from minute 0, not from StartCounterTime, and only the
                    // steps inside the window are kept. With start 500, end 700 and repeat 60 the
                    // rows are 540, 600 and 660. The end is inclusive, so an end of 660 still
                    // yields 660.
                    for (int i = 0; i <= item.EndCounterTime; i += item.RepeatMinute)
                    {
                        if (i >= item.StartCounterTime)
                        {
                            Dc.AlarmTodays.InsertOnSubmit(new AlarmToday { AlarmPostId = item.Id, CounterTime = i });
                            Dc.SubmitChanges();
                        }
                        
                    }
                }

                return new ResponceModel {IsSuccess = true};
            }
            catch (Exception ex)
            {
                return new ResponceModel { IsSuccess = false,Message = ex.Message};
            }
        }


        /// <summary>
        /// Follows the same pattern as InsertAlarm: one submit, with any failure reported through
        /// IsSuccess and the exception message.
        /// </summary>
        public ResponceModel InsertPost(ChannelPost entity)
        {
            ResponceModel resualt = new ResponceModel();
            try
            {
                DbDataContext Dc = Base.CreateNewDX();
                Dc.ChannelPosts.InsertOnSubmit(entity);
                Dc.SubmitChanges();
                resualt.IsSuccess = true;
                resualt.Message = "Post Inserted";
                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Message = ex.Message;
                return resualt;
            }
        }

        /// <summary>
        /// Replaces a post's editable fields and its whole set of price labels. The old labels are
        /// deleted in the same submit as the field changes. Copies of the incoming labels are then
        /// inserted through InsertChannelPostLablePrice on a separate context. If that insert
        /// throws, this method's catch receives it after the field changes and label deletions are
        /// already saved.
        /// </summary>
        public ResponceModel EditePost(ChannelPost entity)
        {
            ResponceModel resualt = new ResponceModel();

            try
            {
                DbDataContext Dc = Base.CreateNewDX();
                //Find channel post
                var entityChannelPost = Dc.ChannelPosts.FirstOrDefault(m => m.Id == entity.Id);

                if(entityChannelPost!= null)
                {
                    //Remove ChannelPostLablePrice
                    if (entityChannelPost.ChannelPostLablePrices.Count() != 0)
                    {
                        // Existing labels are not updated in place. All of them are dropped here
                        // and recreated from the request below.
                        Dc.ChannelPostLablePrices.DeleteAllOnSubmit(entityChannelPost.ChannelPostLablePrices);                       
                    }

                    //Edit Post
                    entityChannelPost.Name = entity.Name;
                    entityChannelPost.Header = entity.Header;
                    entityChannelPost.Body = entity.Body;
                    entityChannelPost.Footer = entity.Footer;
                    entityChannelPost.StartTimeOnlinePrice = entity.StartTimeOnlinePrice;
                    entityChannelPost.EndTimeOnlilePrice = entity.EndTimeOnlilePrice;
                    entityChannelPost.Days = entity.Days;
                    // This single submit applies both the label deletions and the field edits.
                    Dc.SubmitChanges();

                    //Insert ChannelPostLablePrice
                    List<ChannelPostLablePrice> reqChannelPostLablePrices = new List<ChannelPostLablePrice>();

                    foreach (var item in entity.ChannelPostLablePrices)
                    {
                        // Builds new objects instead of reusing the request's own, so that only
                        // the listed columns are copied and ChannelPostId comes from the stored
                        // post rather than from the request.
                        reqChannelPostLablePrices.Add(new ChannelPostLablePrice
                        {
                            LablePriceId = item.LablePriceId,
                            OrderIndex = item.OrderIndex,
                            ChannelPostId = entityChannelPost.Id,
                            BothPrice = item.BothPrice,
                            BuyPrice = item.BuyPrice,
                            SalePrice = item.SalePrice

                        });
                    }

                    InsertChannelPostLablePrice(reqChannelPostLablePrices);

                    resualt.IsSuccess = true;
                    resualt.Message = "Post Edited";
                }
                else
                {
                    resualt.IsSuccess = false;
                    resualt.Message = "Not Found Record";
                }
                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Message = ex.Message;
                return resualt;
            }
        }

        /// <summary>
        /// Deletes a post together with its alarms and price labels. Alarms are removed one at a
        /// time through DeleteAlarm, each on that method's own context and submitted before the
        /// post itself. The first alarm that fails stops the loop and its result is returned, and
        /// alarms deleted before it stay deleted. Labels and the post are then removed in one
        /// submit.
        /// </summary>
        public ResponceModel DelereChannelPost(int chnnelPostId)
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                var channelPost = Dc.ChannelPosts.FirstOrDefault(m => m.Id == chnnelPostId);

                if(channelPost != null)
                {
                    // Remove AlarmPost
                    if (channelPost.AlarmPosts.Count > 0)
                    {
                        foreach (var item in channelPost.AlarmPosts)
                        {
                            var deletedAlarm = DeleteAlarm(item.Id);
                            if (!deletedAlarm.IsSuccess) return deletedAlarm;
                        }
                    }

                    // Remove ChannelPostLablePrice 
                    if (channelPost.ChannelPostLablePrices.Count > 0)
                    {
                        Dc.ChannelPostLablePrices.DeleteAllOnSubmit(channelPost.ChannelPostLablePrices);
                    }

                    Dc.ChannelPosts.DeleteOnSubmit(channelPost);
                    Dc.SubmitChanges();


                    return new ResponceModel { IsSuccess = true, Message = "پست با موفقیت حذف گردید." };
                }
                return new ResponceModel { IsSuccess = false, Message = "پست یافت نشد." };
            }
            catch (Exception)
            {
                // Every exception is mapped to the same fixed localized message, so the exception
                // text does not reach the caller.
                return new ResponceModel { IsSuccess = false, Message = "در عملیات خطایی رخ داده است." };
            }
            
            
        }

        /// <summary>
        /// Inserts all the given labels in one submit on its own context. The catch rethrows the
        /// original exception unchanged, so EditePost's catch is the one that reports it.
        /// </summary>
        private static void InsertChannelPostLablePrice(List<ChannelPostLablePrice> reqChannelPostLablePrices)
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();
                Dc.ChannelPostLablePrices.InsertAllOnSubmit(reqChannelPostLablePrices);
                Dc.SubmitChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns all posts of the given Type, active or not. On failure Entity is an empty list.
        /// </summary>
        public ResponceEntityModel<List<ChannelPost>> GetChannelPostByType(int type)
        {
            ResponceEntityModel<List<ChannelPost>> resualt = new ResponceEntityModel<List<ChannelPost>>();

            try
            {
                DbDataContext Dc = Base.CreateNewDX();
                var entityChannelPost = Dc.ChannelPosts.Where(m=>m.Type == type).ToList();
                resualt.IsSuccess = true;
                resualt.Entity = entityChannelPost;
                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Entity = new List<ChannelPost>();
                resualt.Message = ex.Message;
                return resualt;
            }
        }


        /// <summary>
        /// Returns one post's labels sorted by OrderIndex, ascending. Unlike the other getters it
        /// returns the bare list and signals failure only by returning null. Callers therefore have
        /// to check for null, not just for an empty list.
        /// </summary>
        public List<ChannelPostLablePrice> GetListChannelPostLablePriceByChannelPostId(int channelPostId)
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                return Dc.ChannelPostLablePrices.Where(m => m.ChannelPostId == channelPostId).OrderBy(m => m.OrderIndex).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same found, not found and exception split as GetAlarmPostById.
        /// </summary>
        public ResponceEntityModel<ChannelPost> GetChannelPostById(int id)
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                var entity = Dc.ChannelPosts.FirstOrDefault(m => m.Id == id);

                if (entity != null)
                {
                    return new ResponceEntityModel<ChannelPost> { IsSuccess = true, Entity = entity };
                }
                else
                {
                    return new ResponceEntityModel<ChannelPost> { IsSuccess = false, Message = "Not Found Record." };
                }
            }
            catch (Exception ex)
            {
                return new ResponceEntityModel<ChannelPost> { IsSuccess = false, Message = ex.Message };
            }
        }

        /// <summary>
        /// A channel with no posts gives IsSuccess true and an empty list. Only an exception gives
        /// false.
        /// </summary>
        public ResponceEntityModel<List<ChannelPost>> GetChannelPostsByChannelId(int channelId)
        {
            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                var entity = Dc.ChannelPosts.Where(m => m.ChannelId == channelId).ToList();
                return new ResponceEntityModel<List<ChannelPost>> { IsSuccess = true,Message = "",Entity = entity};
                
            }
            catch (Exception ex)
            {
                return new ResponceEntityModel<List<ChannelPost>> { IsSuccess = false, Message = ex.Message};
            }
        }

        /// <summary>
        /// Mirrors ToggleActiveAlarm for posts, and an unknown id likewise ends in the catch.
        /// Deactivating a post leaves its alarms' IsActive unchanged. UpdateAlarmToday skips those
        /// alarms because it checks ChannelPost.IsActive, but GetAlarmPostByType does not check it.
        /// </summary>
        public ResponceModel ToggleActiveChannelPost(int postId)
        {
            ResponceModel resualt = new ResponceModel();

            try
            {
                DbDataContext Dc = Base.CreateNewDX();

                var entity = Dc.ChannelPosts.FirstOrDefault(m => m.Id == postId);

                if (entity.IsActive)
                {
                    entity.IsActive = false;
                }
                else
                {
                    entity.IsActive = true;
                }

                Dc.SubmitChanges();

                resualt.IsSuccess = true;
                return resualt;
            }
            catch (Exception ex)
            {
                resualt.IsSuccess = false;
                resualt.Message = ex.Message;
                return resualt;
            }
        }

    }
}
