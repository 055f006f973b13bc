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
                foreach (DomainLayer.DayOfWeek week in Base.CreateNewDX().DayOfWeeks.ToList<DomainLayer.DayOfWeek>())
                {
                    list.Add(new DayOfWeekViewModel { Id = week.Id, FaName = week.FaName, EnName = week.EnName, IsActive = false });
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
