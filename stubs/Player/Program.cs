// The host's part (a stand-in for the Unity player): `dotnet run --project stubs/Player [-- [--tester] script.txt]` feeds commands to the game (--tester: to the HTTP message tester's scene).
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool tester = args.Length > 0 && args[0] == "--tester";
            if (tester) args = args[1..];
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            using var runner = CommandRunner.Start(tester: tester);
            string line;
            while (!runner.Quit && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                string output = runner.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            if (input != Console.In) input.Dispose();
            return 0;
        }
    }
}
