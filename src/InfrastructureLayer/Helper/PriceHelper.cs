/*
 * Arithmetic on a new and a previous price: the difference, the percent change, and a direction
 * word.
 */
using System;

namespace InfrastructureLayer.Helper
{
    public static class CalcPrice
    {
        public static double DiffPrice(double newPrice, double previousPrice)
        {
            // Math.Round here rounds midpoints to even.
            return Math.Round(newPrice - previousPrice, 2);
        }

        public static double PercentPrice(double newPrice, double previousPrice)
        {
            // Only a zero previous price is guarded, and the result is not rounded. For example,
            // 110 after 100 gives 10, and 5 after 0 gives 0 rather than infinity.
            return previousPrice == 0 ? 0 : (newPrice - previousPrice) * 100 / previousPrice;
        }
    }

    public static class PriceHelper
    {
        public static string DirectionPrice(double newPrice, double previousPrice)
        {
            return newPrice > previousPrice ? "up" : newPrice < previousPrice ? "down" : "equal";
        }
    }
}
