/*
 * Reads every DayOfWeek row through a new data context from Base.CreateNewDX and maps each to a
 * DayOfWeekViewModel. Any exception gives an empty list instead of propagating.
 */
namespace ApplicationLayer
{
    using DomainLayer;
    using InfrastructureLayer.ViewModels.DayOfWeek;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class DayOfWeekService
    {
        public List<DayOfWeekViewModel> GetAll()
        {
            try
            {
                List<DayOfWeekViewModel> list = new List<DayOfWeekViewModel>();
                foreach (DomainLayer.DayOfWeek day in Base.CreateNewDX().DayOfWeeks.ToList())
                {
                    // IsActive is set to false for every row returned, whatever the stored row
                    // holds.
                    list.Add(new DayOfWeekViewModel { Id = day.Id, FaName = day.FaName, EnName = day.EnName, IsActive = false });
                }
                return list;
            }
            catch (Exception)
            {
                return new List<DayOfWeekViewModel>();
            }
        }
    }
}
