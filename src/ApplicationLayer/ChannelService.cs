/*
 * Reads and writes channel records and the rows tied to them, such as per-label price changes,
 * last-message ids and not-edited message records, through a LINQ to SQL data context. Every data
 * access opens a fresh context from Base.CreateNewDX, so calls share no state and each write is
 * committed by that method's own SubmitChanges. Each method catches every exception: most report
 * it in a ResponceModel or ResponceEntityModel with IsSuccess false and the exception text, while
 * a few return null or false instead. IsPermisionToSendMessaeg builds on GetById, and the
 * price-change and last-message methods key their rows by the pair of channel id and label id.
 */
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationLayer
{
    public class ChannelService
    {
        /// <summary>
        /// Adds a new channel row from the caller's entity. SendPrice is forced to false first, so
        /// a new channel starts with price sending off whatever the caller set. On success Message
        /// stays unset. On failure it carries the exception text framed by tilde lines and emoji
        /// markers, the same format the other channel methods use.
        /// </summary>
        public ResponceModel Insert(Channel reqEntity)
        {
            var result = new ResponceModel();
            try
            {
                var db = Base.CreateNewDX();
                reqEntity.SendPrice = false;
                db.Channels.InsertOnSubmit(reqEntity);
                db.SubmitChanges();
                result.IsSuccess = true;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = $"~~~~~~~~~~~~~\r\n⚙️ UpdateChannel\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return result;
            }
        }
        /// <summary>
        /// Returns the first channel whose ChatId equals chatId, or null when none matches. A
        /// failed query also yields null, so callers cannot tell a missing channel from a database
        /// error.
        /// </summary>
        public Channel GetByChatId(string chatId)
        {
            try
            {
                var result = Base.CreateNewDX().Channels.FirstOrDefault(m => m.ChatId == chatId);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
           
        }
        /// <summary>
        /// Has the same null-on-missing and null-on-error contract as GetByChatId, matched on the
        /// Id key instead. IsPermisionToSendMessaeg relies on this.
        /// </summary>
        public Channel GetById(int channelId)
        {
            try
            {
                var result = Base.CreateNewDX().Channels.FirstOrDefault(m => m.Id == channelId);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
           
        }
        /// <summary>
        /// Loads the stored channel by model.Id and copies the listed fields onto it before
        /// submitting. Fields not listed here, such as CanPostMessages, keep their stored values. A
        /// missing Id gives IsSuccess false with a Persian not-found message and never inserts a
        /// row.
        /// </summary>
        public ResponceModel Update(Channel model)
        {
            var result = new ResponceModel();
            try
            {
                var db = Base.CreateNewDX();
                var entity = db.Channels.FirstOrDefault(m => m.Id == model.Id);
                if (entity != null)
                {
                    entity.Name = model.Name;
                    entity.UserName = model.UserName;
                    entity.ChatId = model.ChatId;
                    entity.Status = model.Status;
                    entity.SendPrice = model.SendPrice;
                    entity.ValidUntilDate = model.ValidUntilDate;
                    entity.PermisionLableFroChange = model.PermisionLableFroChange;
						  entity.EnableValidUntilDate = model.EnableValidUntilDate;
						  entity.StoreId = model.StoreId;
						  entity.Trade = model.Trade;
						  entity.AddressBotTrade = model.AddressBotTrade;
						  // SubmitChanges writes the changes made to the entity loaded from this
						  // same context.
						  db.SubmitChanges();
                    result.IsSuccess = true;
                    // The success message is Persian text naming the channel by model.Name.
                    result.Message = $"~~~~~~~~~~~~~\r\n✅ تغییرات قیمت برای | {model.Name} | ثبت گردید.\r\n~~~~~~~~~~~~~";
                }
                else
                {
                    result.IsSuccess = false;
                    result.Message = $"~~~~~~~~~~~~~\r\n⚙️ UpdateChannel\r\n⚠️ {"موردی یافت نشد."}\r\n~~~~~~~~~~~~~";
                }
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = $"~~~~~~~~~~~~~\r\n⚙️ UpdateChannel\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return result;
            }
        }
        /// <summary>
        /// Unlike GetByChatId, a missing user name is reported as IsSuccess false with a not-found
        /// message and a null Entity, not as a bare null.
        /// </summary>
        public ResponceEntityModel<Channel> GetByUserName(string userName)
        {
            var result = new ResponceEntityModel<Channel>();
            try
            {
                var channel = Base.CreateNewDX().Channels.FirstOrDefault(m => m.UserName == userName);
                if (channel != null)
                {
                    result.Entity = channel;
                    result.IsSuccess = true;
                }
                else
                {
                    result.IsSuccess = false;
                    result.Message = $"~~~~~~~~~~~~~\r\n⚙️ GetByUserNameChannel\r\n⚠️ {"موردی یافت نشد."}\r\n~~~~~~~~~~~~~";
                }
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = $"~~~~~~~~~~~~~\r\n⚙️ GetByUserName\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return result;
            }
        }
        /// <summary>
        /// Returns every channel ordered by Id descending, so the highest Id comes first. An empty
        /// table gives an empty list with IsSuccess true.
        /// </summary>
        public ResponceEntityModel<List<Channel>> GetAll()
        {
            var result = new ResponceEntityModel<List<Channel>>();
            try
            {
                var db = Base.CreateNewDX();
                result.Entity = db.Channels.OrderByDescending( m => m.Id).ToList();
                result.IsSuccess = true;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = $"~~~~~~~~~~~~~\r\n⚙️ UpdateChannel\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return result;
            }
        }
        /// <summary>
        /// Collects channels through the UserPanelChannels link rows for the given panel id,
        /// following each row's Channel reference in the order the query returns them. A panel with
        /// no links gives an empty list with IsSuccess true.
        /// </summary>
        public ResponceEntityModel<List<Channel>> GetAllChannelUserPanel(int userPanelId)
        {
            var result = new ResponceEntityModel<List<Channel>>();
            try
            {
                var db = Base.CreateNewDX();
                List<Channel> list = new List<Channel>();
                foreach (var item in db.UserPanelChannels.Where(m=>m.UserPanelId==userPanelId).ToList())
                {
                    list.Add(item.Channel);
                }
                result.Entity = list;
                result.IsSuccess = true;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = $"~~~~~~~~~~~~~\r\n⚙️ UpdateChannel\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return result;
            }
        }
        /// <summary>
        /// First, unlike FirstOrDefault, throws when no row matches channelId and lableId. The
        /// catch turns that into null, so no match and a failed query both return null.
        /// </summary>
        public ChangePriceChannel GetChangeChannelPrice_ByChannelIdLableId(int channelId, int lableId)
        {
            try
            {
                var result = Base.CreateNewDX().ChangePriceChannels.First(m => m.ChannelId == channelId && m.LableId == lableId);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Upserts the single price-change row for the channel and label pair. An existing row has
        /// its buy, sale and BothPrice values overwritten; otherwise a new row is created with
        /// them. Message is "Edited" or "Inserted", so the caller can tell which path ran.
        /// </summary>
        public ResponceModel InsertOrUpdateChangeChannelPrice(int channelId, int lableId, int buy, int sale, bool bothPrice)
        {
            var result = new ResponceModel();
            try
            {
                var db = Base.CreateNewDX();
                var entity = db.ChangePriceChannels.FirstOrDefault(m => m.ChannelId == channelId && m.LableId == lableId);
                if (entity != null)
                {
                    entity.ChangePriceBuy = buy;
                    entity.ChangePriceSale = sale;
                    entity.BothPrice = bothPrice;
                    db.SubmitChanges();
                    result.IsSuccess = true;
                    result.Message = "Edited";
                    return result;
                }
                else
                {
                    var _entity = new ChangePriceChannel()
                    {
                        LableId = lableId,
                        ChannelId = channelId,
                        ChangePriceBuy = buy,
                        ChangePriceSale = sale,
                        BothPrice = bothPrice
                    };
                    db.ChangePriceChannels.InsertOnSubmit(_entity);
                    db.SubmitChanges();
                    result.IsSuccess = true;
                    result.Message = "Inserted";
                    return result;
                }

            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Makes the channel's set of price-change rows match lableIds. Labels that already had a
        /// row keep their buy, sale and BothPrice values, new labels get zeros and false, and rows
        /// for labels not in the list are dropped. Every current row for the channel is queued for
        /// deletion and the built list queued for insertion, then both go out in one SubmitChanges.
        /// An empty lableIds removes all rows for the channel.
        /// </summary>
        public ResponceModel InsertOrUpdateChangeChannelPrice_Channel(int channelId,List<int> lableIds)
        {
            var result = new ResponceModel();
            try
            {
                var db = Base.CreateNewDX();
                List<DomainLayer.ChangePriceChannel> lables_exsist = new List<ChangePriceChannel>();
                // Runs one lookup per id, so a repeated id adds one entry per occurrence.
                foreach (var item in lableIds)
                {
                    var lable_In_exsist = db.ChangePriceChannels.FirstOrDefault(m => m.ChannelId == channelId && m.LableId == item);
                    if (lable_In_exsist != null)
                    {
                        lables_exsist.Add(lable_In_exsist);
                    }
                    else
                    {
                        lables_exsist.Add(new ChangePriceChannel()
                        {
                            ChannelId = channelId,
                            LableId = item,
                            BothPrice = false,
                            ChangePriceBuy = 0,
                            ChangePriceSale = 0
                        });
                    }
                }

                // This query runs after the loop and covers every stored row for the channel,
                // including rows whose labels were not requested.
                var currectLables = db.ChangePriceChannels.Where(m => m.ChannelId == channelId).ToList();
                if (currectLables.Count() > 0)
                {
                    db.ChangePriceChannels.DeleteAllOnSubmit(currectLables);
                }

                if (lables_exsist.Count()>0)
                {
                    db.ChangePriceChannels.InsertAllOnSubmit(lables_exsist);
                }
                db.SubmitChanges();
                result.IsSuccess = true;
                result.Message = "Inserted";
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Grants sending only when the channel exists, its Status is exactly "Administrator" and
        /// CanPostMessages is true. When EnableValidUntilDate is true, the expiry date also
        /// applies, compared by calendar date only. Any exception gives false, as does a channel
        /// GetById cannot find.
        /// </summary>
        public bool IsPermisionToSendMessaeg(int channelId)
        {
            try
            {
                bool per = false;
                var chn = GetById(channelId);
                if (chn != null)
                {
                    if (chn.Status == "Administrator" && chn.CanPostMessages == true)
                    {
                        if (chn.EnableValidUntilDate == true)
                        {
                            // A null ValidUntilDate falls back to now, so an enabled expiry with
                            // no date set still allows sending. For example, a ValidUntilDate of
                            // yesterday at 23:00 makes today greater than that date and denies
                            // sending. A ValidUntilDate of today at 00:00 still allows sending for
                            // the rest of today, since only .Date is compared.
                            var expi = chn.ValidUntilDate ?? DateTime.Now;

                            if (DateTime.Now.Date > expi.Date)
                            {
                                per = false;
                            }
                            else
                            {
                                per = true;
                            }
                        }
                        else
                        {
                            per = true;
                        }
                       
                    }
                }
                else
                {
                    per = false;
                }
                return per;
            }
            catch (Exception)
            {
                return false;
            }
            
        }
        /// <summary>
        /// Upserts the last-message record for the ChannelId and LableId pair taken from the
        /// argument. With no match, the argument object itself is inserted. With a match, only
        /// MessageId, DateTime and MessageText are copied onto the stored row. Message is
        /// "Inserted" or "Updated".
        /// </summary>
        public ResponceModel InsertOrUpdateLastMessageIdChannel(LastMessageIdChannel lastMessageIdChannel)
        {
            var result = new ResponceModel();
            try
            {
                var db = Base.CreateNewDX();
                var channel = db.LastMessageIdChannels.FirstOrDefault(m => m.ChannelId == lastMessageIdChannel.ChannelId && m.LableId == lastMessageIdChannel.LableId);
                if (channel == null)
                {
                    db.LastMessageIdChannels.InsertOnSubmit(lastMessageIdChannel);
                    db.SubmitChanges();
                    result.IsSuccess = true;
                    result.Message = "Inserted";
                    return result;
                }
                else
                {
                    channel.MessageId = lastMessageIdChannel.MessageId;
                    channel.DateTime = lastMessageIdChannel.DateTime;
                    channel.MessageText = lastMessageIdChannel.MessageText;
                    db.SubmitChanges();
                    result.IsSuccess = true;
                    result.Message = "Updated";
                    return result;
                }

            }
            catch (Exception ex)
            {

                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// A missing pair gives IsSuccess false with Message "NotFound", and an exception gives
        /// IsSuccess false with its text, so only Message tells the two apart.
        /// </summary>
        public ResponceEntityModel<LastMessageIdChannel> GetLastMessageIdChannel(int channelId, int lableId)
        {
            var result = new ResponceEntityModel<LastMessageIdChannel>();
            try
            {
                var data = Base.CreateNewDX().LastMessageIdChannels.FirstOrDefault(m => m.ChannelId == channelId && m.LableId == lableId);
                if (data != null)
                {
                    result.Entity = data;
                    result.IsSuccess = true;
                    result.Message = "Founded";
                    return result;
                }
                else
                {
                    result.IsSuccess = false;
                    result.Message = "NotFound";
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// No matching rows gives an empty list, still with IsSuccess true and Message "Founded".
        /// </summary>
        public ResponceEntityModel<List<LastMessageIdChannel>> GetLastMessageIdChannelsByChannelId(int channelId)
        {
            var result = new ResponceEntityModel<List<LastMessageIdChannel>>();
            try
            {
                var data = Base.CreateNewDX().LastMessageIdChannels.Where(m=>m.ChannelId==channelId).ToList();
                result.Entity = data;
                result.IsSuccess = true;
                result.Message = "Founded";
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Deletes by the row's own Id, not by channel. A missing Id is a failure with "Not Found".
        /// </summary>
        public ResponceModel DeleteLastMessageIdChannel(int id)
        {
            var result = new ResponceModel();
            try
            {
                var db = Base.CreateNewDX();
                var data = db.LastMessageIdChannels.FirstOrDefault(m => m.Id == id);
                if (data != null)
                {
                    db.LastMessageIdChannels.DeleteOnSubmit(data);
                    db.SubmitChanges();
                    result.IsSuccess = true;
                    result.Message = "Deleted";
                    return result;
                }
                else
                {
                    result.IsSuccess = false;
                    result.Message = "Not Found";
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Filters channels by StoreId. Unlike GetAll, no ordering is applied.
        /// </summary>
        public ResponceEntityModel<List<Channel>> GetAllChannelStore(int storeId)
        {
            var result = new ResponceEntityModel<List<Channel>>();
            try
            {
                var db = Base.CreateNewDX();
                var channels = db.Channels.Where(m => m.StoreId== storeId).ToList();
                result.Entity = channels;
                result.IsSuccess = true;
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = $"~~~~~~~~~~~~~\r\n⚙️ ListChannelStore\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return result;
            }
        }
        /// <summary>
        /// Inserts the argument as a new row without looking for an existing one, so two calls with
        /// equal data submit two inserts.
        /// </summary>
        public ResponceModel InsertLastMessageIdChannelNotEdite(LastMessageIdChannelNotEdited lastMessageIdChannelNotEdit)
        {
            var result = new ResponceModel();
            try
            {
                var db = Base.CreateNewDX();
                db.LastMessageIdChannelNotEditeds.InsertOnSubmit(lastMessageIdChannelNotEdit);
                db.SubmitChanges();
                result.IsSuccess = true;
                result.Message = "Inserted";
                return result;
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Returns the whole table with no filter or ordering.
        /// </summary>
        public ResponceEntityModel<List<LastMessageIdChannelNotEdited>> ListLastMessageIdChannelNotEdite()
        {
            try
            {
                var list = Base.CreateNewDX().LastMessageIdChannelNotEditeds.ToList();
                var result = new ResponceEntityModel<List<LastMessageIdChannelNotEdited>>();
                result.IsSuccess = true;
                result.Entity = list;
                return result;
            }
            catch (Exception ex)
            {
                var result = new ResponceEntityModel<List<LastMessageIdChannelNotEdited>>();
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Takes the first row the query returns, with no OrderBy, so the database decides which
        /// row comes back. On an empty table First throws, and the catch reports IsSuccess false
        /// with the exception text.
        /// </summary>
        public ResponceEntityModel<LastMessageIdChannelNotEdited> Last_LastMessageIdChannelNotEdite()
        {
            try
            {
                var data= Base.CreateNewDX().LastMessageIdChannelNotEditeds.First();
                var result = new ResponceEntityModel<LastMessageIdChannelNotEdited>();
                result.IsSuccess = true;
                result.Entity = data;
                return result;
            }
            catch (Exception ex)
            {
                var result = new ResponceEntityModel<LastMessageIdChannelNotEdited>();
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }

        /// <summary>
        /// IsSuccess is true even when no row has this id. In that case Entity is null, so callers
        /// must test Entity rather than IsSuccess.
        /// </summary>
        public ResponceEntityModel<LastMessageIdChannelNotEdited> GetById_LastMessageIdChannelNotEdite(int id)
        {
            try
            {
                var data = Base.CreateNewDX().LastMessageIdChannelNotEditeds.FirstOrDefault(m=>m.Id == id);
                var result = new ResponceEntityModel<LastMessageIdChannelNotEdited>();
                result.IsSuccess = true;
                result.Entity = data;
                return result;
            }
            catch (Exception ex)
            {
                var result = new ResponceEntityModel<LastMessageIdChannelNotEdited>();
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
        /// <summary>
        /// Loads the row by id in the same context and queues it for deletion before submitting. On
        /// failure the exception text is returned in Message with IsSuccess false.
        /// </summary>
        public ResponceModel Delete_LastMessageIdChannelNotEdite(int id)
        {
            try
            {
                var db= Base.CreateNewDX();
                var entity = db.LastMessageIdChannelNotEditeds.FirstOrDefault(m=>m.Id== id);
                db.LastMessageIdChannelNotEditeds.DeleteOnSubmit(entity);
                db.SubmitChanges();
                var result = new ResponceModel();
                result.IsSuccess = true;
                result.Message = "deleted";
                return result;
            }
            catch (Exception ex)
            {
                var result = new ResponceModel();
                result.IsSuccess = false;
                result.Message = ex.Message;
                return result;
            }
        }
    }
}
