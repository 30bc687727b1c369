// Does the script host's part: creates the SquidGame script, ticks it about 60 times a second, and delivers each key
// typed on standard input (a Keys name a line) before the next tick. Ends when the input ends.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using GTA;

public static class Host
{
    private static readonly Dictionary<Keys, GTA.Control> frontend = new Dictionary<Keys, GTA.Control>
    {
        { Keys.Up, GTA.Control.FrontendUp }, { Keys.Down, GTA.Control.FrontendDown },
        { Keys.Left, GTA.Control.FrontendLeft }, { Keys.Right, GTA.Control.FrontendRight },
        { Keys.Return, GTA.Control.FrontendAccept }, { Keys.Back, GTA.Control.FrontendCancel },
    };

    // A key as the game takes it: KeyDown, the frontend control it presses, and W as a second of running forward.
    public static void Deliver(Script script, Keys key)
    {
        if (frontend.TryGetValue(key, out GTA.Control control)) Game.Press(control);
        Ped player = Game.Player.Character;
        if (key == Keys.W) player.Task.RunTo(player.Position + player.ForwardVector * 5f, false);
        script.RaiseKeyDown(key);
    }

    // One frame: the world moves by ms, then the script ticks.
    public static void Frame(Script script, int ms)
    {
        Game.Advance(ms);
        script.RaiseTick();
    }

    public static void Main()
    {
        Script script = new SquidGame();
        BlockingCollection<string> typed = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Add(line.Trim());
            typed.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        long last = 0;
        while (!typed.IsCompleted)
        {
            Thread.Sleep(16);
            if (typed.TryTake(out string name) && Enum.TryParse(name, true, out Keys key)) Deliver(script, key);
            long now = clock.ElapsedMilliseconds;
            Frame(script, (int)(now - last));
            last = now;
        }
    }
}
