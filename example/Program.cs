// The start: does Unity's part. Boots into Home, then reads device input lines from stdin and prints the
// text screen after each one, until the input ends or the game quits.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data")
                    EngineHost.persistentDataPath = args[i + 1];
            World.Boot();
            Console.Write(Device.Screen());
            string line;
            while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                try
                {
                    if (!Device.Run(line))
                        Console.WriteLine("? hold <Left|Right|Jump|Hands>[+...] [frames] | click <name>[#n] | toggle <name> [on|off] | slider <name> <value> | type <name> <text> | point <name> | wait <frames|seconds s>");
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is NullReferenceException)
                {
                    Console.WriteLine("? " + e.Message);
                }
                Console.Write(Device.Screen());
            }
            if (EngineHost.quitRequested)
                Console.WriteLine("quit");
            return 0;
        }
    }
}
