// One test for each job of the script, as a player reaches it from the menu.
using System;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using Xunit;

public class JobTests : Play
{
    private static readonly Vector3 finish = new Vector3(1497.61f, 3194.94f, 39.42f);

    [Fact]
    public void Load_MenuKeyFromTheShippedSettings()
    {
        Key(Keys.L);
        Assert.Contains("[menu] SquidGame - Squid Game", Screen);
    }

    [Fact]
    public void Menu_MovesChangesValuesAndCloses()
    {
        // On opening, the selection goes to the first item that is not a separator.
        Key(Keys.L);
        Assert.Contains("  > Red Light Green Light", Menu);
        Assert.Contains("    == Settings ==", Menu);
        // Up from the first item wraps round to the last one, the reaction-distance list, and Left
        // moves that list back one value.
        Key(Keys.Up, Keys.Left);
        Assert.Contains("  > Set distance for reactions to shots: < 5 >", Menu);
        // Down three times wraps past the end to the first item and then goes on to the third,
        // Clean Up And Reset Games.
        Key(Keys.Down, Keys.Down, Keys.Down);
        Assert.Contains("  > Clean Up And Reset Games", Menu);
        int drawn = Count("[menu]");
        // Right on a plain item shifts nothing and draws nothing, and the first L closes the menu,
        // so Down draws nothing. The second L reopens the menu and gives the only new drawing, and
        // Back closes it before the last Down.
        Key(Keys.Right, Keys.L, Keys.Down);
        Key(Keys.L, Keys.Back, Keys.Down);
        Assert.Equal(drawn + 1, Count("[menu]"));
    }

    [Fact]
    public void Settings_ActivatedValuesRuleTheNextGame()
    {
        // Down three times passes the separator to the first settings item, and Right shifts it.
        // Down and Right then shift the second settings item, and Return activates that second
        // item.
        Key(Keys.L, Keys.Down, Keys.Down, Keys.Down, Keys.Right, Keys.Down, Keys.Right, Keys.Return, Keys.Back);
        Assert.Contains("[ticker] Settings Updated!", Screen);
        // The next game has 10 peds and 40 s, against the 50 peds and 2:00 of a game with the
        // default values.
        StartRedLightGreenLight();
        Assert.Equal(10, Peds.Length);
        Assert.Contains("[subtitle] ⏱ Time Left: 00:40", Screen);
    }

    [Fact]
    public void RedLightGreenLight_StartsAfreshWithPlayerPedsAndTrack()
    {
        StartRedLightGreenLight();
        Ped[] earlier = Peds;
        // Starting a second time shows that a new game deletes every ped of the game before it.
        StartRedLightGreenLight();
        Assert.All(earlier, p => Assert.False(p.Exists()));
        Assert.Equal(4, World.GetAllProps().Length);
        Assert.Equal(50, Peds.Length);
        Assert.All(Peds, p => Assert.True(p.Position.X >= 1691f && p.Position.X <= 1706f && p.Position.Y >= 3230f && p.Position.Y <= 3268f));
        Assert.True(Player.Position.DistanceTo(new Vector3(1683f, 3247f, 41f)) < 0.01f);
        Assert.Equal(105f, Player.Heading);
        Assert.Contains("[subtitle] ⏱ Time Left: 02:00", Screen);
        Assert.Contains("[marker] Green sphere", Screen);
        int drawn = Count("[menu]");
        // Down draws nothing, so starting the game has closed the menu.
        Key(Keys.Down);
        Assert.Equal(drawn, Count("[menu]"));
        float[] before = Peds.Select(p => p.Position.X).ToArray();
        // 1000 ms is 20 frames of 50 ms. At 5 m/s that is 0.25 m a frame, or 5 m in all, so a drop
        // in X of more than 4 m shows that each ped runs toward lower X.
        Run(1000);
        Assert.All(Peds.Select((p, i) => p.Position.X - before[i]), moved => Assert.True(moved < -4f));
    }

    [Fact]
    public void LightCycle_FreezeRedLightSniperThenGreenAgain()
    {
        StartRedLightGreenLight();
        // The peds still run 3.9 s after the start and stand still by 4.1 s.
        Run(3900);
        Assert.All(Peds, p => Assert.Equal(5f, p.Speed));
        Run(200);
        Assert.All(Peds, p => Assert.Equal(0f, p.Speed));
        AwaitRedLight();
        // Green light returns within 15.2 s of red light, after the sniper has killed at least one
        // ped. The second green marker is the colour changing back.
        Assert.True(RunUntil(() => Screen.Contains("[subtitle] Green Light!"), 15200));
        Assert.Contains("[shot] HeavySniper from (1535, 3205, 60): killed ped", Screen);
        Assert.DoesNotContain("killed the player", Screen);
        Assert.Equal(2, Count("[marker] Green sphere"));
    }

    [Fact]
    public void Caught_PlayerMovingInRedLightIsShotAndTheGameResetsOnHisReturn()
    {
        StartRedLightGreenLight();
        Run(4100);
        AwaitRedLight();
        for (int i = 0; i < 4 && !Player.IsDead; i++)
        {
            // Each W runs the player 5 m ahead, which takes about a second at 5 m/s, so he keeps
            // moving during red light. The loop stops once he is dead.
            Key(Keys.W);
            Run(1000);
        }
        Assert.Contains("killed the player", Screen);
        int resets = Count("Game has been reset.");
        // The loop ends within 1 s of his death, so 3.9 s later the 5 s respawn delay has not run
        // out and there is no reset yet. 1.2 s more passes the delay, and the reset comes with the
        // respawn.
        Run(3900);
        Assert.Equal(resets, Count("Game has been reset."));
        Run(1200);
        Assert.Contains("[respawn] the player is back", Screen);
        Assert.Equal(resets + 1, Count("Game has been reset."));
    }

    [Fact]
    public void SafeZone_PedsCountAsSurvivorsAndThePlayerIsNoLongerShot()
    {
        ChooseSettings(0);
        StartRedLightGreenLight();
        Ped saved = Peds[0];
        // A ped 40 m from the finish point along X, and the player at the finish point, both count
        // as safe within 200 ms.
        saved.Position = finish + new Vector3(40f, 0f, 0f);
        Player.Position = finish;
        Run(200);
        Assert.False(saved.Exists());
        Assert.Equal(133f, Player.Position.Z);
        Assert.Contains("[ticker] You survived the Red Light Green Light Minigame!", Screen);
        Assert.Contains("[weapon] SniperRifle given to the player", Screen);
        // 31 s passes the 30 s clock. The one deleted ped is the other survivor, and every ped
        // left is shot.
        Run(31000);
        Assert.Contains("[help] Time's up! You and 1 other peds survived!", Screen);
        Assert.True(Player.IsAlive);
        Assert.All(Peds, p => Assert.True(p.IsDead));
    }

    [Fact]
    public void TimesUp_EveryoneLeftIsShot()
    {
        ChooseSettings(0);
        StartRedLightGreenLight();
        Assert.True(RunUntil(() => Screen.Contains("[help] Time's up!"), 31000));
        Assert.Contains("[help] Time's up! Only 0 survived.", Screen);
        // The player is still alive 150 ms after time is up and dead 900 ms after it, so his shot
        // comes within that window.
        Run(150);
        Assert.True(Player.IsAlive);
        Run(750);
        Assert.True(Player.IsDead);
        Assert.All(Peds, p => Assert.True(p.IsDead));
    }

    [Fact]
    public void GlassBridge_ResetsThenUnderConstruction()
    {
        // Return on the second item, Glass Bridge, first resets the game and then only reports
        // that this game is not built.
        Key(Keys.L, Keys.Down, Keys.Return);
        Assert.EndsWith("[subtitle] Game has been reset." + Environment.NewLine + "[subtitle] Under Construction!" + Environment.NewLine, Screen);
    }

    [Fact]
    public void CleanUp_EndsTheGameAndDeletesPedsAndTrack()
    {
        StartRedLightGreenLight();
        Ped[] peds = Peds;
        // This is the third item. After the fade in and the reset, 5 s of frames print nothing
        // more, so no game runs on.
        Key(Keys.L, Keys.Down, Keys.Down, Keys.Return);
        Assert.EndsWith("[fade] in" + Environment.NewLine + "[subtitle] Game has been reset." + Environment.NewLine, Screen);
        Assert.All(peds, p => Assert.False(p.Exists()));
        Assert.Empty(World.GetAllProps());
        int shown = Screen.Length;
        Run(5000);
        Assert.Equal(shown, Screen.Length);
    }

    [Fact]
    public void Sound_MissingSongIsReported()
    {
        StartRedLightGreenLight();
        // The test's working directory has no such sound file, so the script reports the path it
        // looked for.
        Assert.Contains(@"[subtitle] Sound file not found: scripts\SquidGame\RedLightGreenLight.mp3", Screen);
    }
}
