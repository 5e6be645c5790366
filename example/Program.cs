using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game at scene 0 and reads commands, one a line, until quit or the game quits. The
    /// stored settings are kept in the file given, or in playerprefs.txt in the folder it starts in.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PlayerPrefs.KeepIn(args.Length > 0 ? args[0] : "playerprefs.txt");
            var host = new Host();
            host.Start();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.Write(host.Execute(line));
            }
        }
    }
}
