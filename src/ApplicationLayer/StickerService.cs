/*
 * Loads sticker photo rows from the data context, either all of them wrapped in a response model
 * or a single row looked up by id.
 */
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ApplicationLayer
{
    public class StickerService
    {
        public ResponceEntityModel<List<StickerPhoto>> GetAll()
        {
            ResponceEntityModel<List<StickerPhoto>> returnValue = new ResponceEntityModel<List<StickerPhoto>>();
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                returnValue.Entity = dx.StickerPhotos.ToList();
                returnValue.IsSuccess = true;
                return returnValue;
            }
            catch (Exception ex)
            {
                returnValue.IsSuccess = false;
                // The error text is framed by tilde lines and tagged with the operation name, so
                // the failing operation can be identified from the message alone.
                returnValue.Message = $"~~~~~~~~~~~~~\r\n⚙️ GetAllSticker\r\n⚠️ {ex.Message}\r\n~~~~~~~~~~~~~";
                return returnValue;
            }
        }
        public StickerPhoto GetById(int stickerId)
        {
            try
            {
                DbDataContext dx = Base.CreateNewDX();
                var returnDataModel = dx.StickerPhotos.FirstOrDefault(m => m.Id == stickerId);
                return returnDataModel;
            }
            catch (Exception)
            {
                // Both a missing id and a query error yield null.
                return null;
            }
        }
    }
}
