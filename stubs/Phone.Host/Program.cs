// Starts the app through the phone host and reads its commands, one a line, from standard input or a file.
using System;
using System.IO;

namespace MyTrax.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            PhoneHost host = PhoneHost.Start();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                string shown;
                try
                {
                    shown = host.Execute(line);
                }
                catch (Exception e)
                {
                    shown = "error: " + e.Message;
                }
                Console.Write(shown.Length > 0 && !shown.EndsWith("\n") ? shown + "\n" : shown);
                if (shown.StartsWith("quit") || shown.StartsWith("closed"))
                {
                    return;
                }
            }
            host.Execute("quit");
        }
    }
}
