/*
 * Two plain property bags: a request shape of four strings, and a reply carrying status and msg.
 */
namespace ApplicationLayer
{
    internal class TellebexApiModel
    {
        public string token { get; set; }
        public string text { get; set; }
        public string function { get; set; }
        public string soruce { get; set; }
    }

    internal class ResponceTellebexApi
    {
        public string status { get; set; }
        public string msg { get; set; }
    }
}
