// The start: `dotnet run --project start [-- Logo|Samples]` builds the scenes and prefabs, loads
// the first scene and runs the commands read from standard input, one a line (Shell).
using System;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        const string Usage = "usage: dotnet run --project start [-- Logo|Samples]";

        public static void Main(string[] args)
        {
            // Running is reached only through the title, past its consent.
            if (args.Length > 0 && args[0] != "Logo" && args[0] != "Samples")
            {
                Console.WriteLine(Usage);
                return;
            }
            Host.Reset();
            Scenes.Register();
            Host.LoadScene(args.Length > 0 ? args[0] : "Logo");
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                if (!Shell.Execute(line, Console.Out))
                {
                    break;
                }
            }
        }
    }
}
