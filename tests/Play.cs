// Plays the SquidGame script as its host does (through the example's Host), and reads what the stand-in screen shows
// and what its world holds. The tests share that world, so they run one at a time.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using GTA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter screen = new StringWriter();
    protected SquidGame script;

    protected Play()
    {
        Console.SetOut(screen);
        foreach (Ped ped in Peds) ped.Delete();
        foreach (Prop prop in World.GetAllProps()) prop.Delete();
        if (Player.IsDead) Game.Advance(5000);
        script = new SquidGame();
    }

    protected static Ped Player => Game.Player.Character;
    protected static Ped[] Peds => World.GetAllPeds().Where(p => p != Player).ToArray();
    protected string Screen => screen.ToString();
    protected string Menu => Screen.Substring(Screen.LastIndexOf("[menu]"));

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected int Count(string text)
    {
        return Regex.Matches(Screen, Regex.Escape(text)).Count;
    }

    // Each key is delivered before a frame of its own.
    protected void Key(params Keys[] keys)
    {
        foreach (Keys key in keys)
        {
            Host.Deliver(script, key);
            Host.Frame(script, 16);
        }
    }

    protected void Run(int ms)
    {
        for (int t = 0; t < ms; t += 50) Host.Frame(script, 50);
    }

    protected bool RunUntil(Func<bool> done, int ms)
    {
        for (int t = 0; t < ms && !done(); t += 50) Host.Frame(script, 50);
        return done();
    }

    // Activating the last settings item applies its distance, 30 s and 5 peds; the menu is closed after.
    protected void ChooseSettings(int distanceSteps)
    {
        Key(Keys.L, Keys.Up);
        for (int i = 0; i < distanceSteps; i++) Key(Keys.Right);
        Key(Keys.Return, Keys.Back);
    }

    protected void StartRedLightGreenLight()
    {
        Key(Keys.L, Keys.Return);
    }

    // Red light comes 2 s of real time after green light ends; the clock stands still meanwhile.
    protected void AwaitRedLight()
    {
        int reds = Count("[marker] Red");
        Stopwatch clock = Stopwatch.StartNew();
        while (Count("[marker] Red") == reds && clock.ElapsedMilliseconds < 5000)
        {
            Thread.Sleep(20);
            Host.Frame(script, 0);
        }
        Assert.Equal(reds + 1, Count("[marker] Red"));
    }
}
