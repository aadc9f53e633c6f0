// Stands in for the Silverlight browser plug-in: the console host.
using System;
using System.Linq;

namespace Silverlight.Host
{
    /// <summary>
    /// dotnet run --project stubs/Silverlight.Host -- APP [Key=Value ...]: starts the app, prints
    /// its screen, then runs one command per line of standard input until quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Silverlight.Host APP [Key=Value ...]");
                return 2;
            }
            TextHost host = TextHost.Start(args[0], args.Skip(1).ToArray());
            Console.Write(host.Run("show"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(host.Run(line));
                if (line.Trim() == "quit")
                    return 0;
            }
            host.Run("quit");
            return 0;
        }
    }
}
