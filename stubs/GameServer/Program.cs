// Stand-in for the game's gateway server: starts Server on the port given (none or 0 = a free one) and runs until killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = new Server().Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("listening on " + url + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
