// Stand-in for gamepads on a machine that has none: starts the game with 1 to 4 SDL virtual
// game controllers (PlayerIndex One, Two, ... after any real pad) and sets them from lines read
// on standard input:
//   <pad> <button> down|up     pad 1..N; button A, B, X, Y, Start, Back, DPadUp, DPadDown,
//                              DPadLeft or DPadRight
//   <pad> left|right <x> <y>   a stick, -1..1 each, y up
using System;
using System.Globalization;
using System.Threading;
using Paint_Wars;

namespace VirtualPads
{
    static class Program
    {
        static void Main(string[] args)
        {
            int count = args.Length > 0 ? Math.Clamp(int.Parse(args[0]), 1, 4) : 2;

            using (Game1 game = new Game1())
            {
                VirtualPad[] pads = new VirtualPad[count];
                for (int i = 0; i < count; i++)
                    pads[i] = new VirtualPad();

                Thread reader = new Thread(() => ReadLines(pads));
                reader.IsBackground = true;
                reader.Start();

                game.Run();
            }
        }

        /// <summary>
        /// SDL's setters are safe from this thread. A press and release between two frames is
        /// never seen, as with a real pad.
        /// </summary>
        static void ReadLines(VirtualPad[] pads)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                int pad;
                float x, y;
                VirtualPad.Button button;

                if (words.Length < 3 || !int.TryParse(words[0], out pad) || pad < 1 || pad > pads.Length)
                {
                    Console.Error.WriteLine("Not understood: " + line);
                }
                else if ((words[1] == "left" || words[1] == "right") && words.Length == 4
                    && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    pads[pad - 1].SetStick(words[1] == "right", x, y);
                }
                else if (Enum.TryParse(words[1], true, out button) && (words[2] == "down" || words[2] == "up"))
                {
                    pads[pad - 1].SetButton(button, words[2] == "down");
                }
                else
                {
                    Console.Error.WriteLine("Not understood: " + line);
                }
            }
        }
    }
}
