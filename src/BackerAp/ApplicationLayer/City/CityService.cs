using DomainLayer;
using InfrastructureLayer.Models.Responce;
using System;

namespace ApplicationLayer.City
{
    public class CityService
    {
        public ResponceEntityModel<string> GetCityById(int cityId)
        {
            var response = new ResponceEntityModel<string>();
            try
            {
                response.Entity = "یزد";
                response.IsSuccess = true;
                return response;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
