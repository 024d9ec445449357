using System;

namespace Example
{
    /// <summary>
    /// Does the engine's part: loads the Lobby, then runs one command a line from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Commands.Start();
            string line;
            while ((line = Console.ReadLine()) != null) Commands.Run(line);
        }
    }
}
