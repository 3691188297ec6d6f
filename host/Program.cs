/*
 * Reads the command-line options and starts the app. Then it feeds commands one line at a time
 * until input ends or the scene quits. Text returned by show is printed. An ArgumentException
 * becomes an "error:" line and the run continues. The exit code is 1 when any error was logged
 * through Debug, else 0.
 */
using System;
using System.IO;

namespace Host
{
    /// <summary>host [--data FOLDER] [--size WIDTHxHEIGHT] [FILE]: runs the commands of FILE (or
    /// standard input), one a line, and prints what each show command sees.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // HOST_DATA gives the default data folder and --data overrides it; with neither, the
            // folder is "data" in the current directory.
            string data = Environment.GetEnvironmentVariable("HOST_DATA") ?? "data", file = null;
            int width = 1920, height = 1080;
            for (int i = 0; i < args.Length; i++)
            {
                // Each flag consumes the next argument as its value. Any argument that is not a
                // flag names the command file; if several are given, the last one wins.
                if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--size")
                {
                    // --size 1280x720 sets width 1280 and height 720.
                    string[] wh = args[++i].Split('x');
                    width = int.Parse(wh[0]);
                    height = int.Parse(wh[1]);
                }
                else file = args[i];
            }
            App app = App.Start(data, width, height);
            TextReader input = file == null ? Console.In : File.OpenText(file);
            string line;
            while (!app.Quit && (line = input.ReadLine()) != null)
            {
                try
                {
                    string shown = app.Run(line);
                    if (shown != null) Console.Write(shown);
                }
                catch (ArgumentException e) { Console.WriteLine("error: " + e.Message); }
            }
            return UnityEngine.Debug.errors.Count == 0 ? 0 : 1;
        }
    }
}
