// The rules the jobs rest on: when settings apply, the menu key, when green light returns, who reacts to a shot.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using Xunit;

public class RuleTests : Play
{
    [Fact]
    public void Settings_OnlyWhenActivated_AndFromTheNextGame()
    {
        // Down four times reaches the second settings item. Right shifts it, but Back closes the
        // menu without Return, so the next game keeps 50 peds.
        Key(Keys.L, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Right, Keys.Back);
        StartRedLightGreenLight();
        Assert.Equal(50, Peds.Length);
        // Return applies the shift kept from the first visit, because list items hold their index
        // while the menu is closed. The game already under way keeps its 50 peds and its clock of
        // minutes.
        Key(Keys.L, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Return, Keys.Back);
        Assert.Contains("[ticker] Settings Updated!", Screen);
        Run(2000);
        Assert.Equal(50, Peds.Length);
        Assert.DoesNotContain("Time Left: 00:", Screen);
        StartRedLightGreenLight();
        Assert.Equal(10, Peds.Length);
        Assert.Contains("Time Left: 00:30", Screen);
    }

    [Theory]
    [InlineData("[settings]\ntoggle menu = K", Keys.K)]
    [InlineData("[SETTINGS]\nOther Key = K", Keys.L)]
    [InlineData(null, Keys.L)]
    public void MenuKey_FromTheSettingsFile_ElseL(string ini, Keys menuKey)
    {
        // A fresh folder with a scripts subfolder is made the working directory while the script
        // is built, so the script reads its settings file from there.
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "scripts"));
        if (ini != null) File.WriteAllText(Path.Combine(folder, "scripts", "SquidGame.ini"), ini);
        string started = Environment.CurrentDirectory;
        Environment.CurrentDirectory = folder;
        try
        {
            script = new SquidGame();
        }
        finally
        {
            Environment.CurrentDirectory = started;
        }
        // The other one of K and L is pressed first, and it must not open the menu.
        Key(menuKey == Keys.L ? Keys.K : Keys.L);
        Assert.DoesNotContain("[menu]", Screen);
        Key(menuKey);
        Assert.Contains("[menu]", Screen);
    }

    [Fact]
    public void GreenLight_After5sWithNothingMoving_Else15sAfterRedBegan()
    {
        StartRedLightGreenLight();
        Run(4100);
        Ped[] still = Peds.Take(3).ToArray();
        foreach (Ped ped in Peds.Skip(3)) ped.Delete();
        KeepStill(still);
        AwaitRedLight();
        // With nothing moving, green light comes between 4.8 s and 5.2 s after red light.
        Run(4800);
        Assert.DoesNotContain("Green Light!", Screen);
        Run(400);
        Assert.Contains("[subtitle] Green Light! You may move now.", Screen);

        Run(4100);
        KeepStill(still);
        AwaitRedLight();
        // One ped at a time starts to run, each before 5 s have passed since the one before could be shot.
        foreach (Ped ped in still)
        {
            // Runs start 1 s, 5.5 s and 10 s into red light, each within 5 s of the one before.
            // After 4.8 s more (14.8 s) there is no timeout yet, and after 0.4 s more (15.2 s) the
            // 15 s timeout has passed.
            Run(ped == still[0] ? 1000 : 4500);
            ped.Task.RunTo(ped.Position + new Vector3(-100f, 0f, 0f), true);
        }
        Run(4800);
        Assert.DoesNotContain("(Timeout)", Screen);
        Run(400);
        Assert.Contains("[subtitle] Green Light! (Timeout)", Screen);
        // Only the first green light came from a still world, and the second one came by timeout.
        Assert.Equal(1, Count("You may move now."));
    }

    [Fact]
    public void ShotPed_BystanderWithinReactionDistanceReactsAndIsShot_FartherOneNot()
    {
        ChooseSettings(4);
        StartRedLightGreenLight();
        Run(4100);
        Ped shot = Peds[0], near = Peds[1], far = Peds[2];
        foreach (Ped ped in Peds.Skip(3)) ped.Delete();
        // near stands 1.8 m from the shot ped and far stands 30 m from it. Only the shot ped is
        // left without a ragdoll.
        near.Position = shot.Position + new Vector3(1.8f, 0f, 0f);
        far.Position = shot.Position + new Vector3(-30f, 0f, 0f);
        near.Ragdoll();
        far.Ragdoll();
        AwaitRedLight();
        Assert.True(RunUntil(() => near.IsDead, 12000));
        Assert.True(shot.IsDead);
        // Any task given to far would have cleared its ragdoll flag, so a living far that is still
        // ragdolled got no reaction.
        Assert.True(far.IsAlive && far.IsRagdoll);
    }

    // Ragdolled peds, 10 m apart, are neither moving nor picked at random.
    private static void KeepStill(Ped[] peds)
    {
        for (int i = 0; i < peds.Length; i++)
        {
            // The position is set before Ragdoll because the Position setter clears the ragdoll
            // flag through Begin.
            peds[i].Position = peds[0].Position + new Vector3(0f, 10f * i, 0f);
            peds[i].Ragdoll();
        }
    }
}
