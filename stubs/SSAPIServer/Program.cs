// Runs the server stand-in until it is stopped: SSAPIServer <loopback URL ending in '/'> <WriteLog file>,
// answering GetConfig from the config.json beside it.
using System;
using System.IO;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        new SSAPIServer(args[0], Path.Combine(AppContext.BaseDirectory, "config.json"), args[1]);
        Console.WriteLine("SSAPI server stand-in listening on " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
