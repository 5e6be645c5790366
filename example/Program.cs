using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game at scene 0 and reads commands, one a line, until quit or the game quits.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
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
