using System;
using System.Linq;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Plays the game on the console: `tap R C` taps the ball at row R, column C; `click NAME`
    /// clicks a shown button (Left, Right, Opposite, Undo, Restart, Next, a level such as 1-2,
    /// Start, Levels, the unlock menu's buttons...); `quit` ends.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var scene = PlayScene.Build();
            int seen = 0;
            Console.WriteLine(scene.Describe());
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                bool done = words[0] == "tap" && words.Length == 3 && int.TryParse(words[1], out int r) && int.TryParse(words[2], out int c) ? scene.Tap(r, c)
                    : words[0] == "click" && words.Length == 2 ? scene.Click(words[1])
                    : Say("Commands: tap R C, click NAME, quit");
                if (!done) Console.WriteLine("Nothing to " + line.Trim() + " here.");
                foreach (var entry in Engine.Log.Skip(seen).Where(l => l.Key == LogType.Exception || l.Key == LogType.Error))
                    Console.WriteLine(entry.Key + ": " + entry.Value);
                seen = Engine.Log.Count;
                Console.WriteLine(scene.Describe());
            }
        }

        static bool Say(string text)
        {
            Console.WriteLine(text);
            return true;
        }
    }
}
