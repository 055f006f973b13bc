/*
 * Stores per-channel post filters as rows whose list fields are kept as JSON text, and turns a
 * channel message into label/value pairs using those filters. Insert and Edite serialize the view
 * model's lists with Newtonsoft.Json. The Get methods deserialize them back and attach a
 * MiladiToShamsi value of the creation time, and Delete removes a row by Id. The two extract
 * methods load a filter by channel name or by Id, require every filter keyword to appear in the
 * message, pick configured lines by index, strip remove-texts and append a suffix. Along the way
 * FormatPostIsOk compares the message with the saved sample text, and a mismatch adds a
 * notification only if no unread one of that kind exists for the channel. Every public method
 * opens its own data context from Base.CreateNewDX, catches exceptions and reports them through
 * IsSuccess and Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DomainLayer;
using InfrastructureLayer;
using InfrastructureLayer.Helper;
using InfrastructureLayer.HelperClass;
using InfrastructureLayer.Models;
using InfrastructureLayer.Models.Responce;
using InfrastructureLayer.Resource;
using InfrastructureLayer.ViewModels;
using InfrastructureLayer.ViewModels.PostFilter;
using Newtonsoft.Json;

namespace ApplicationLayer
{
  /// <summary>
  /// Holds no fields, so instances carry no state between calls and each call works on its own
  /// fresh data context.
  /// </summary>
  public class PostFilterService
  {
    /// <summary>
    /// Creates a new filter row from the request; the creation time is set here from the local
    /// clock, and Edite never changes it afterwards.
    /// </summary>
    public ResponceModel Insert(PostFilterViewModel req)
    {
      ResponceModel result = new ResponceModel();
      try
      {
        DbDataContext dt = Base.CreateNewDX();

        // The lists are stored as JSON array text; a null list serializes to the literal "null",
        // which the checks below replace with "[]" so the stored columns hold an array.
        string filterTexts = JsonConvert.SerializeObject(req.FilterTexts);
        string removeTexts = JsonConvert.SerializeObject(req.RemoveTexts);
        string indexLines_LableId = JsonConvert.SerializeObject(req.IndexLines_LableId);


        if (string.IsNullOrEmpty(filterTexts) || filterTexts == "null")
          filterTexts = "[]";
        if (string.IsNullOrEmpty(removeTexts) || removeTexts == "null")
          removeTexts = "[]";
        if (string.IsNullOrEmpty(indexLines_LableId) || indexLines_LableId == "null")
          indexLines_LableId = "[]";

        PostFilter postFilter = new PostFilter()
        {
          Name = req.Name,
          TextChannel = req.TextChannel,
          UserNameChannel = req.UserNameChannel,
          IndexLines_LableId = indexLines_LableId,
          FilterTexts = filterTexts,
          RemoveTexts = removeTexts,
          DateTimeCreate = DateTime.Now,
          IsActive = req.IsActive
        };
        // The insert is only staged until SubmitChanges; any database error lands in the catch and
        // comes back as the message text with IsSuccess false.
        dt.PostFilters.InsertOnSubmit(postFilter);
        dt.SubmitChanges();
        result.IsSuccess = true;
        result.Message = MessageResource.SuccessInsert;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// Overwrites every editable column of the row whose Id matches req.Id, using the same
    /// null-to-"[]" normalization as Insert; Id and DateTimeCreate keep their stored values.
    /// </summary>
    public ResponceModel Edite(PostFilterViewModel req)
    {
      ResponceModel result = new ResponceModel();
      try
      {
        DbDataContext dt = Base.CreateNewDX();

        string filterTexts = JsonConvert.SerializeObject(req.FilterTexts);
        string removeTexts = JsonConvert.SerializeObject(req.RemoveTexts);
        string indexLines_LableId = JsonConvert.SerializeObject(req.IndexLines_LableId);

        if (string.IsNullOrEmpty(filterTexts) || filterTexts == "null")
          filterTexts = "[]";
        if (string.IsNullOrEmpty(removeTexts) || removeTexts == "null")
          removeTexts = "[]";
        if (string.IsNullOrEmpty(indexLines_LableId) || indexLines_LableId == "null")
          indexLines_LableId = "[]";


        var postFilter = dt.PostFilters.FirstOrDefault(m => m.Id == req.Id);
        if (postFilter != null)
        {
          postFilter.Name = req.Name;
          postFilter.TextChannel = req.TextChannel;
          postFilter.UserNameChannel = req.UserNameChannel;
          postFilter.IndexLines_LableId = indexLines_LableId;
          postFilter.FilterTexts = filterTexts;
          postFilter.RemoveTexts = removeTexts;
          postFilter.IsActive = req.IsActive;

          // The entity is tracked by this context, so setting its properties and calling
          // SubmitChanges is enough to write the update.
          dt.SubmitChanges();
          result.IsSuccess = true;
          result.Message = MessageResource.SuccessEdit;
          return result;
        }

        // No row with that Id: nothing is written and the caller gets NotFount with IsSuccess
        // false.
        result.IsSuccess = false;
        result.Message = MessageResource.NotFount;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// Maps one row back to the view model by deserializing each JSON column as stored, so a
    /// malformed column surfaces as the exception message rather than as an empty list.
    /// </summary>
    public ResponceEntityModel<PostFilterViewModel> GetById(int id)
    {
      ResponceEntityModel<PostFilterViewModel> result = new ResponceEntityModel<PostFilterViewModel>();
      try
      {
        DbDataContext dt = Base.CreateNewDX();
        var postFilter = dt.PostFilters.FirstOrDefault(m => m.Id == id);
        if (postFilter != null)
        {
          result.Entity = new PostFilterViewModel()
          {
            Id = postFilter.Id,
            Name = postFilter.Name,
            TextChannel = postFilter.TextChannel,
            UserNameChannel = postFilter.UserNameChannel,
            IndexLines_LableId = JsonConvert.DeserializeObject<List<IndexLine_LableId>>(postFilter.IndexLines_LableId),
            FilterTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.FilterTexts),
            RemoveTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.RemoveTexts),
            DateTimeCreate = postFilter.DateTimeCreate,
            PerDateTimeCreate = postFilter.DateTimeCreate.MiladiToShamsi(),
            IsActive = postFilter.IsActive,
          };
          result.IsSuccess = true;
          result.Message = MessageResource.SuccessEdit;
          return result;
        }

        result.IsSuccess = false;
        result.Message = MessageResource.NotFount;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// Matches UserNameChannel exactly and uses the first row the query returns; if several filters
    /// share a channel, only that one is visible here, while GetListByUserNameChannel returns them
    /// all.
    /// </summary>
    public ResponceEntityModel<PostFilterViewModel> GetByUserNameChannel(string userNameChannel)
    {
      ResponceEntityModel<PostFilterViewModel> result = new ResponceEntityModel<PostFilterViewModel>();
      try
      {
        DbDataContext dt = Base.CreateNewDX();
        var postFilter = dt.PostFilters.FirstOrDefault(m => m.UserNameChannel == userNameChannel);
        if (postFilter != null)
        {
          result.Entity = new PostFilterViewModel()
          {
            Id = postFilter.Id,
            Name = postFilter.Name,
            TextChannel = postFilter.TextChannel,
            UserNameChannel = postFilter.UserNameChannel,
            IndexLines_LableId = JsonConvert.DeserializeObject<List<IndexLine_LableId>>(postFilter.IndexLines_LableId),
            FilterTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.FilterTexts),
            RemoveTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.RemoveTexts),
            DateTimeCreate = postFilter.DateTimeCreate,
            PerDateTimeCreate = postFilter.DateTimeCreate.MiladiToShamsi(),
            IsActive = postFilter.IsActive,
          };
          result.IsSuccess = true;
          result.Message = MessageResource.SuccessEdit;
          return result;
        }

        result.IsSuccess = false;
        result.Message = MessageResource.NotFount;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// Returns every row for the channel; an unknown channel yields IsSuccess true with an empty
    /// list rather than NotFount.
    /// </summary>
    public ResponceEntityModel<List<PostFilterViewModel>> GetListByUserNameChannel(string userNameChannel)
    {
      ResponceEntityModel<List<PostFilterViewModel>> result = new ResponceEntityModel<List<PostFilterViewModel>>();
      try
      {
        DbDataContext dt = Base.CreateNewDX();
        var postFilters = dt.PostFilters.Where(m => m.UserNameChannel == userNameChannel);
        var filterViewModels = new List<PostFilterViewModel>();
        // Enumerating the query runs it against the database, and each row is mapped as it is
        // read.
        foreach (var postFilter in postFilters)
        {
          filterViewModels.Add(new PostFilterViewModel()
          {
            Id = postFilter.Id,
            Name = postFilter.Name,
            TextChannel = postFilter.TextChannel,
            UserNameChannel = postFilter.UserNameChannel,
            IndexLines_LableId = JsonConvert.DeserializeObject<List<IndexLine_LableId>>(postFilter.IndexLines_LableId),
            FilterTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.FilterTexts),
            RemoveTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.RemoveTexts),
            DateTimeCreate = postFilter.DateTimeCreate,
            PerDateTimeCreate = postFilter.DateTimeCreate.MiladiToShamsi(),
            IsActive = postFilter.IsActive,
          });
        }
        result.IsSuccess = true;
        result.Message = MessageResource.LoadedSuccessfully;
        result.Entity = filterViewModels;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// Both filters are optional: an empty or null userName matches every channel and a null
    /// IsActive matches active and inactive rows, so GetList() with no arguments returns the whole
    /// table.
    /// </summary>
    public ResponceEntityModel<List<PostFilterViewModel>> GetList(string userName = "" ,bool? IsActive = null)
    {
      ResponceEntityModel<List<PostFilterViewModel>> result = new ResponceEntityModel<List<PostFilterViewModel>>();
      try
      {
        // The OR terms let one query serve all four combinations; for example userName "" with
        // IsActive true returns only active filters from every channel. ToList runs the query once
        // before mapping.
        List<PostFilter> postFilters = Base.CreateNewDX().PostFilters.Where(m=>(m.UserNameChannel == userName || String.IsNullOrEmpty(userName)) && (m.IsActive == IsActive || IsActive == null)).ToList();
        List<PostFilterViewModel> postFilterViewModels = new List<PostFilterViewModel>();

        foreach (var postFilter in postFilters)
        {
          List<IndexLine_LableId> indexLine_LableIds = new List<IndexLine_LableId>();
          List<string> filterTexts = new List<string>();
          List<string> removeTexts = new List<string>();
          // Unlike the other readers, empty or null JSON columns are tolerated here and become
          // empty lists.
          if (!string.IsNullOrEmpty(postFilter.IndexLines_LableId))
            indexLine_LableIds = JsonConvert.DeserializeObject<List<IndexLine_LableId>>(postFilter.IndexLines_LableId);
          if (!string.IsNullOrEmpty(postFilter.FilterTexts))
            filterTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.FilterTexts);
          if (!string.IsNullOrEmpty(postFilter.RemoveTexts))
            removeTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.RemoveTexts);

          // IndexLines_LableId comes back sorted by IndexLine so callers see the mappings in
          // message-line order; the text lists keep their stored order.
          postFilterViewModels.Add(new PostFilterViewModel()
          {
            Id = postFilter.Id,
            Name = postFilter.Name,
            TextChannel = postFilter.TextChannel,
            UserNameChannel = postFilter.UserNameChannel,
            IndexLines_LableId = indexLine_LableIds.OrderBy(m => m.IndexLine).ToList(),
            FilterTexts = filterTexts,
            RemoveTexts = removeTexts,
            DateTimeCreate = postFilter.DateTimeCreate,
            IsActive = postFilter.IsActive,
            PerDateTimeCreate = postFilter.DateTimeCreate.MiladiToShamsi()
            
          });
        }

        result.Entity = postFilterViewModels;
        result.Message = MessageResource.LoadedSuccessfully;
        result.IsSuccess = true;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// Removes the row with the given Id; a missing row is reported with NotFoundRecord and
    /// IsSuccess false, not as an exception.
    /// </summary>
    public ResponceModel Delete(long id)
    {
      ResponceModel result = new ResponceModel();
      try
      {
        DbDataContext dt = Base.CreateNewDX();
        var postFilter = dt.PostFilters.FirstOrDefault(m => m.Id == id);
        if (postFilter != null)
        {
          dt.PostFilters.DeleteOnSubmit(postFilter);
          dt.SubmitChanges();
          result.IsSuccess = true;
          result.Message = MessageResource.SeccessDelete;
        }
        else
        {
          result.IsSuccess = false;
          result.Message = MessageResource.NotFoundRecord;
        }
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// این متد بر اساس کانال و متن پیام و فیلترینگ داخل آن پیام را برای بهترین قیمت اطلاعات فیلتر میکند سپس اطلاعات را برمیگرداند
    /// </summary>
    /// <param name="userNameChannel">نام کانال</param>
    /// <param name="channelMessage">متن پیام</param>
    /// <returns>اطلاعات فیلتر شده را برمیگرداند</returns>
    public ResponceEntityModel<List<KeyValue<int, string>>> ExpractPriceInChannelMessage(string userNameChannel, string channelMessage)
    {
      ResponceEntityModel<List<KeyValue<int, string>>> result = new ResponceEntityModel<List<KeyValue<int, string>>>();
      try
      {
        DbDataContext dt = Base.CreateNewDX();
        // Looks the filter up by channel name and uses the first match the query returns; with no
        // filter for the channel the result is NotFount.
        var postFilter = dt.PostFilters.FirstOrDefault(m => m.UserNameChannel == userNameChannel);
        if (postFilter != null)
        {
          List<KeyValue<int, string>> prices = new List<KeyValue<int, string>>();

          List<string> filterTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.FilterTexts);

          // Each keyword, trimmed, must occur in the message as an ordinal substring. An empty
          // FilterTexts list makes All return true, so every message passes. With keywords
          // ["Price","USD"], a message lacking "USD" is rejected.
          bool isValidForFilter =
            filterTexts.All(keyword => channelMessage.Contains(keyword.Trim()));
          if (isValidForFilter)
          {
            var indexLines_LableId = JsonConvert.DeserializeObject<List<IndexLine_LableId>>(postFilter.IndexLines_LableId);
            var removeTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.RemoveTexts);


            // A format mismatch does not stop extraction: the prices are still produced and the
            // mismatch is only recorded as a notification.
            if (!FormatPostIsOk(channelMessage, postFilter.TextChannel))
            {
              // Only one unread ChannelTextIsChanged notification per channel title is kept. While
              // one is unread, later mismatches add nothing; once it is marked read, the next
              // mismatch creates a new one.
              var notification = dt.Notifications.FirstOrDefault(m => m.Title == userNameChannel && m.IsRead == false && m.ErrorCode == ErrorCodeNotification.ChannelTextIsChanged);
              if (notification == null)
              {
                dt.Notifications.InsertOnSubmit(new Notification()
                {
                  Title = userNameChannel,
                  Message = "متن کانال تغییر کرده است.",
                  IsRead = false,
                  DateTimeCreate = DateTime.Now,
                  ErrorCode = ErrorCodeNotification.ChannelTextIsChanged
                });
                // Saved at once, so the notification persists even if the extraction below throws.
                dt.SubmitChanges();
              }
            }

            // StringSplitOptions.None keeps empty lines, so blank lines still count toward the
            // zero-based index that IndexLine refers to; "\r\n" is listed first so a Windows line
            // break counts as one line, not two.
            var channelLines = channelMessage.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            int index = 0;
            foreach (var channelLine in channelLines)
            {
              foreach (var indexLine in indexLines_LableId.Where(m => m.IndexLine == index).ToList())
              {
                string newLine = channelLine;
                // Every remove-text is trimmed and deleted wherever it appears, then the line is
                // trimmed and the mapping's Plus appended. Example: line "Gold 1250 USD",
                // remove-texts ["USD"] and Plus "000" give "Gold 1250", then "Gold 1250000",
                // stored under the mapping's LableId. A null Plus adds nothing.
                foreach (var replaceKeyWord in removeTexts)
                  newLine = newLine.Replace(replaceKeyWord.Trim(), "");

                newLine = newLine.Trim();
                newLine = newLine + indexLine.Plus ?? "";

                prices.Add(new KeyValue<int, string>()
                {
                  Key = indexLine.LableId,
                  Value = newLine
                });
              }

              index++;
            }

            // Success carries an empty message; the list may still be empty when no mapping
            // matched any line.
            result.IsSuccess = true;
            result.Message = "";
            result.Entity = prices;
            return result;
          }

          // Reached only when at least one keyword is missing from the message.
          result.IsSuccess = false;
          result.Message = "متن شامل هیچیک از کلمات فیلتر نمیباشد.";
          return result;
        }
        result.IsSuccess = false;
        result.Message = MessageResource.NotFount;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    ///  این متد بر اساس کانال و متن پیام و فیلترینگ داخل آن پیام را برای بهترین قیمت اطلاعات فیلتر میکند سپس اطلاعات را برمیگرداند
    /// </summary>
    /// <param name="postFilterId"> کد فیلتر</param>
    /// <param name="channelMessage">پیام کانال</param>
    /// <returns>اطلاعات فیلتر شده را برمیگرداند</returns>
    public ResponceEntityModel<List<KeyValue<int, string>>> ExtractPriceInChannelMessageById(int postFilterId, string channelMessage)
    {
      ResponceEntityModel<List<KeyValue<int, string>>> result = new ResponceEntityModel<List<KeyValue<int, string>>>();
      try
      {
        DbDataContext dt = Base.CreateNewDX();
        // Same pipeline as ExpractPriceInChannelMessage, but the filter is chosen by its Id, so a
        // channel with several filters can be processed with a specific one; the notification is
        // keyed by the filter's stored UserNameChannel.
        var postFilter = dt.PostFilters.FirstOrDefault(m => m.Id == postFilterId);
        if (postFilter != null)
        {
          List<KeyValue<int, string>> prices = new List<KeyValue<int, string>>();

          List<string> filterTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.FilterTexts);

          bool isValidForFilter =
            filterTexts.All(keyword => channelMessage.Contains(keyword.Trim()));
          if (isValidForFilter)
          {
            var indexLines_LableId = JsonConvert.DeserializeObject<List<IndexLine_LableId>>(postFilter.IndexLines_LableId);
            var removeTexts = JsonConvert.DeserializeObject<List<string>>(postFilter.RemoveTexts);


            // As in the channel-name variant, a mismatch only adds a notification and extraction
            // continues.
            if (!FormatPostIsOk(channelMessage, postFilter.TextChannel))
            {
              var notification = dt.Notifications.FirstOrDefault(m => m.Title == postFilter.UserNameChannel && m.IsRead == false && m.ErrorCode == ErrorCodeNotification.ChannelTextIsChanged);
              if (notification == null)
              {
                dt.Notifications.InsertOnSubmit(new Notification()
                {
                  Title = postFilter.UserNameChannel,
                  Message = "متن کانال تغییر کرده است.",
                  IsRead = false,
                  DateTimeCreate = DateTime.Now,
                  ErrorCode = ErrorCodeNotification.ChannelTextIsChanged
                });
                dt.SubmitChanges();
              }
            }

            // Line numbering, removal and per-mapping output follow the same rules as the
            // channel-name variant.
            var channelLines = channelMessage.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            int index = 0;
            foreach (var channelLine in channelLines)
            {
              foreach (var indexLine in indexLines_LableId.Where(m => m.IndexLine == index).ToList())
              {
                string newLine = channelLine;
                foreach (var replaceKeyWord in removeTexts)
                  newLine = newLine.Replace(replaceKeyWord.Trim(), "");

                newLine = newLine.Trim();
                newLine = newLine + indexLine.Plus ?? "";

                prices.Add(new KeyValue<int, string>()
                {
                  Key = indexLine.LableId,
                  Value = newLine
                });
              }

              index++;
            }

            result.IsSuccess = true;
            result.Message = "";
            result.Entity = prices;
            return result;
          }

          result.IsSuccess = false;
          result.Message = "متن شامل هیچیک از کلمات فیلتر نمیباشد.";
          return result;
        }
        result.IsSuccess = false;
        result.Message = MessageResource.NotFount;
        return result;
      }
      catch (Exception e)
      {
        result.IsSuccess = false;
        result.Message = e.Message;
        return result;
      }
    }

    /// <summary>
    /// Compares only the lines both texts have, pairing line i of the new message with line i of
    /// the saved sample; extra lines on either side are ignored. For each pair it takes the words
    /// CheckStr.ExportWordPersionInText finds and requires CheckStr.SequenceEqual to accept them,
    /// stopping at the first mismatch.
    /// </summary>
    private static bool FormatPostIsOk(string newChannelMessage, string savedChannelMessage)
    {
      try
      {
        var newLines = newChannelMessage.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        var savedLines = savedChannelMessage.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

        bool isOk = true;

        if (newLines.Length < savedLines.Length)
        {
          for (int i = 0; i < newLines.Length; i++)
          {
            var newWordsPersian = CheckStr.ExportWordPersionInText(newLines[i]);
            var savedWordsPersian = CheckStr.ExportWordPersionInText(savedLines[i]);

            if (!CheckStr.SequenceEqual(newWordsPersian, savedWordsPersian))
            {
              isOk = false;

              break;
            }
          }
        }
        else
        {
          for (int i = 0; i < savedLines.Length; i++)
          {
            var newWordsPersian = CheckStr.ExportWordPersionInText(newLines[i]);
            var savedWordsPersian = CheckStr.ExportWordPersionInText(savedLines[i]);

            if (!CheckStr.SequenceEqual(newWordsPersian, savedWordsPersian))
            {
              isOk = false;

              break;
            }
          }
        }

        return isOk;
      }
      catch (Exception)
      {
        // Any exception, such as a null saved sample making Split fail, counts as a format
        // mismatch and so leads to a notification.
        return false;
      }
    }
  }
}
