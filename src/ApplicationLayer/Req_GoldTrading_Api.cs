/*
 * Plain property bag holding a price, several text fields and a label id.
 */
namespace ApplicationLayer
{
    public class Req_GoldTrading_Api
    {
        public double price { get; set; }
        public string header { get; set; }
        public string footer { get; set; }
        public string decoration { get; set; }
        /// <summary>
        /// Kept as a string, so this type enforces no date format.
        /// </summary>
        public string perDateTime { get; set; }
        public string unitLable { get; set; }
        public int lableId { get; set; }
    }
}
