// The example's entry point: launches the game, then runs the commands read on standard input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Example
{
    internal static class Program
    {
        static int Main()
        {
            // Standard output shows the screen; the game's log (Debug.Log) goes to standard error.
            TextWriter screen = Console.Out;
            Console.SetOut(Console.Error);
            // The launch runs with no arrange step, so the status printed after "> launch" shows
            // the screen once the Loading scene (index 0) has been set up.
            Host.Start();
            screen.WriteLine("> launch");
            screen.WriteLine(Host.Status());
            string line;
            // Input is read until it ends; ending without a quit command falls through to
            // Host.Quit below, so the output ends with "quit" either way.
            while ((line = Console.ReadLine()) != null)
            {
                List<string> words = Split(line);
                // Blank lines and lines whose first word starts with # yield no words, so they are
                // neither echoed nor run, and no frames pass for them.
                if (words.Count == 0)
                {
                    continue;
                }
                screen.WriteLine("> " + line.Trim());
                try
                {
                    // Run returns false only for "quit", which has already called Host.Quit, so
                    // the program returns here without reaching the second Quit below.
                    if (Run(words))
                    {
                        screen.WriteLine(Host.Status());
                    }
                    else
                    {
                        screen.WriteLine("quit");
                        return 0;
                    }
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException)
                {
                    // After an error no status line is printed and the loop moves on to the next
                    // line; exceptions of other types are not caught here and end the program.
                    screen.WriteLine("error: " + e.Message);
                }
            }
            Host.Quit();
            screen.WriteLine("quit");
            return 0;
        }

        /// <summary>Runs one command; false when it was quit.</summary>
        static bool Run(List<string> w)
        {
            // Only the command word is case-insensitive: "Wait 1" works, but "left" and "right"
            // and the object names passed to Host are compared exactly.
            switch (w[0].ToLowerInvariant())
            {
                // Each case checks its word count in the when clause, so a wrong count such as a
                // bare "wait" reaches the default and throws an ArgumentException rather than
                // indexing past the list.
                case "wait" when w.Count == 2:
                    Host.Wait(Number(w[1]));
                    return true;
                case "hold" when w.Count == 3 && (w[1] == "left" || w[1] == "right"):
                    Host.Hold(w[1] == "right", Number(w[2]));
                    return true;
                case "click" when w.Count == 2:
                    Host.Click(w[1]);
                    return true;
                case "touch" when w.Count == 4:
                    Host.Touch(w[1], w[2], Number(w[3]));
                    return true;
                // Without a seconds argument Touch keeps its infinite default, so the contact
                // stays open until a later "touch A B 0" closes it.
                case "touch" when w.Count == 3:
                    Host.Touch(w[1], w[2]);
                    return true;
                case "send" when w.Count == 3:
                    Host.Send(w[1], w[2]);
                    return true;
                case "drag" when w.Count == 3:
                    Host.Drag(w[1], Number(w[2]));
                    return true;
                case "quit" when w.Count == 1:
                    Host.Quit();
                    return false;
                default:
                    throw new ArgumentException("unknown command (wait S, hold left|right S, click NAME, touch A B [S], send NAME MESSAGE, drag NAME X, quit)");
            }
        }

        static float Number(string s)
        {
            // The invariant culture makes "0.5" parse the same under every system locale; "0,5"
            // throws a FormatException, which Main reports as an error.
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>Words separated by blanks; "quoted words" keep their blanks.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            // quoted is true between quote marks; any is true once the current word has begun,
            // even if it is empty, so "" yields an empty word.
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                // A # starts a comment only at the beginning of a word outside quotes: in "click
                // Play # note" the rest is dropped, while "a#b" stays one word.
                if (ch == '#' && !quoted && !any)
                {
                    break;
                }
                if (ch == '"')
                {
                    // Quote marks are dropped and only toggle the mode, so "Pet Shop" becomes the
                    // single word Pet Shop; an unclosed quote turns the rest of the line into one
                    // word.
                    quoted = !quoted;
                    any = true;
                }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (any)
                    {
                        words.Add(word.ToString());
                    }
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(ch);
                    any = true;
                }
            }
            // The last word has no blank after it, so it is added here.
            if (any)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
