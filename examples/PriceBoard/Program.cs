/*
 * Command-line example that makes sure the database exists, records one price through
 * PriceService, prints the returned message, and then prints one line for each entry that
 * GetPricesForApi returns.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ApplicationLayer;
using DomainLayer;

namespace PriceBoard
{
    public static class Program
    {
        // Records a price for a label, then prints the board: PriceBoard.exe <lableId> <price>
        public static async Task Main(string[] args)
        {
            if (!File.Exists("priceboard.db"))
            {
                // The schema runs only when the database file is missing. That file is looked up
                // in the working directory, while schema.sql is read from the executable's folder.
                Base.CreateNewDX().ExecuteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            }
            var priceService = new PriceService();
            // int.Parse throws on a non-numeric first argument, and fewer than two arguments
            // throws, before InsertAsync runs.
            var answer = await priceService.InsertAsync(int.Parse(args[0]), args[1], "example", null);
            Console.WriteLine(answer.Message);
            foreach (var price in priceService.GetPricesForApi().Entity)
            {
                Console.WriteLine($"{price.slug} {price.price} {price.direction} {price.diff} {price.max} {price.min}");
            }
        }
    }
}
