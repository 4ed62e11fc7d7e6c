/*
 * The start of the game: does the host's part that Unity does. It registers the scenes and assets,
 * loads scene 0, then reads one command a line from standard input and answers each, until the
 * input ends, `quit` is typed or the game calls Application.Quit.
 */
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Start();
            Commands commands = new Commands(Console.Out);
            Console.Out.WriteLine("main menu loaded; commands: frames N, call OBJECT METHOD [ARG], back, touch, show, quit");
            string line;
            while (!Application.IsQuitRequested && (line = Console.ReadLine()) != null)
                if (!commands.Execute(line))
                    break;
            if (Application.IsQuitRequested)
                Console.Out.WriteLine("the game quit");
            return 0;
        }
    }
}
