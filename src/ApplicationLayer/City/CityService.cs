/*
 * Looks up a city by id through a new data context and returns its FaName in a response model; any
 * failure returns the shared catch message and does not set IsSuccess.
 */
using DomainLayer;
using InfrastructureLayer.Models.Responce;
using System;
using System.Linq;

namespace ApplicationLayer.City
{
    public class CityService
    {
        public ResponceEntityModel<string> GetCityById(int cityId)
        {
            var response = new ResponceEntityModel<string>();
            try
            {
                // An unknown id makes FirstOrDefault return null, so reading FaName throws and the
                // catch path answers.
                response.Entity = Base.CreateNewDX().Cities.FirstOrDefault(m => m.Id == cityId).FaName;
                response.IsSuccess = true;
                return response;
            }
            catch (Exception)
            {
                response.Message = InfrastructureLayer.Resource.MessageResource.Catch;
                return response;
            }
        }

    }
}
