/*
 * Plain data holder for one price with its creation time, currency and label id.
 */
using System;

namespace ApplicationLayer
{
    public class ReportPriceDTO
    {
        public DateTime DateTimeCreate { get; set; }
        public double Price { get; set; }
        public int LableId { get; set; }
        public string Currency { get; set; }
    }
}
