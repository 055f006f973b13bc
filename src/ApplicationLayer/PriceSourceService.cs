/*
 * Reads price sources through a context from Base.CreateNewDX on each call, returning the default
 * one, one matched by ID, or all of them as view models. Every method catches any exception and
 * returns null or an empty list instead, so callers cannot tell a failure from a missing row.
 */
using System.Collections.Generic;
using System.Linq;
using DomainLayer;
using InfrastructureLayer.ViewModels.PriceSource;

namespace ApplicationLayer
{
    public class PriceSourceService
    {
        public static PriceSource GetDefaultPriceSource()
        {
            try
            {
                // If no row is flagged default this returns null; if several are, whichever the
                // query yields first wins.
                var priceSource = Base.CreateNewDX().PriceSources.FirstOrDefault(m => m.IsDefault);
                return priceSource;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public static PriceSource GetPriceSourceById(int id)
        {
            try
            {
                var priceSource = Base.CreateNewDX().PriceSources.FirstOrDefault(m => m.ID == id);
                return priceSource;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public List<PriceSourceViewModel> GetAllPriceSources()
        {
            try
            {
                var dx = Base.CreateNewDX();
                List<PriceSourceViewModel> priceSources = new List<PriceSourceViewModel>();
                // ToList loads every row first, so the mapping below runs in memory.
                foreach (var src in dx.PriceSources.ToList())
                {
                    priceSources.Add(new PriceSourceViewModel
                    {
                        Id = src.ID,
                        Name = src.Name,
                        IsDefault = src.IsDefault
                    });
                }

                return priceSources;
            }
            catch (System.Exception)
            {
                // An empty list lets callers iterate without a null check.
                return new List<PriceSourceViewModel>();
            }
        }
    }
}
