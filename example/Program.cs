using System;

namespace Example
{
    // Runs one section of the example: dotnet run --project example -- SECTION
    public static class Program
    {
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "store": StoreExample.Run(); return 0;
                default:
                    Console.Error.WriteLine("usage: dotnet run --project example -- store");
                    return 1;
            }
        }
    }
}
