using System;
using System.IO;

namespace Host
{
    /// <summary>The start: boots the game as a player starts it, then runs typed commands from standard input.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.Out.Flush();
            var game = new GameHost(Console.Out);
            if (!game.Boot(args.Length > 0 ? args[0] : null)) return 1;
            string line;
            while (!game.quit && (line = Console.In.ReadLine()) != null)
                game.Execute(line);
            return 0;
        }
    }
}
