// Stand-in hosts: starts one of them.
//   Hosts.exe http [port] [folder] [version+build] [info-url]
//   Hosts.exe inamode [port]
//   Hosts.exe haptek [release] [folder]
using System;
using System.Threading;

namespace Hosts
{
    public static class Program
    {
        public static int Main(string[] aArgs)
        {
            string kind = aArgs.Length > 0 ? aArgs[0] : "";
            switch (kind)
            {
                case "http":
                    HttpStandIn http = new HttpStandIn(Arg(aArgs, 2, "www"), Arg(aArgs, 3, "1.0.0.0+1"), Arg(aArgs, 4, null));
                    http.Start(int.Parse(Arg(aArgs, 1, "8080")));
                    Console.WriteLine("HTTP stand-in on port " + http.Port + "; set the program's proxy to http://localhost:" + http.Port + "/");
                    Thread.Sleep(Timeout.Infinite);
                    return 0;
                case "inamode":
                    InamodeStandIn inamode = new InamodeStandIn(Console.Out);
                    inamode.Start(int.Parse(Arg(aArgs, 1, "7000")));
                    Console.WriteLine("Inamode stand-in on port " + inamode.Port + "; type next, previous or jump NAME");
                    string line;
                    while ((line = Console.ReadLine()) != null) inamode.RequestPhotoChange(line);
                    return 0;
                case "haptek":
                    Console.WriteLine("Samuela page: " + HaptekStandIn.Install(Arg(aArgs, 1, "4.10"), Arg(aArgs, 2, ".")));
                    return 0;
            }
            Console.Error.WriteLine("Hosts.exe http [port] [folder] [version+build] [info-url] | inamode [port] | haptek [release] [folder]");
            return 1;
        }

        private static string Arg(string[] aArgs, int aIndex, string aDefault)
        {
            return aArgs.Length > aIndex ? aArgs[aIndex] : aDefault;
        }
    }
}
