using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.UI;
using LemonUI;
using LemonUI.Menus;
using NAudio.Wave;
using Control = GTA.Control;
using Font = GTA.UI.Font;
using Screen = GTA.UI.Screen;

public class SquidGame : Script
{
    private ScriptSettings config;
    private Keys menuKey;
    private Ped player;
    private Mp3FileReader wave;  // Store reader so it can be disposed
    private WaveChannel32 volumeStream; // Store channel so it can be disposed
    private DirectSoundOut output;
    private Prop prop1;
    private Prop prop2;
    private Prop prop3;
    private Prop prop4;
    private int currentTime;
    private int lastCheckTime = 0;

    // GAME 1 FIELDS
    private Vector3 game1Pos = new Vector3(1683f, 3247f, 41.0f);
    private float game1Heading = 105f;
    private ObjectPool pool = new ObjectPool();
    private NativeMenu mainMenu = new NativeMenu("SquidGame", "Squid Game", "Marlow Quint");
    private NativeSeparatorItem games = new NativeSeparatorItem("Games"); // Games Separator
    private NativeItem game1 = new NativeItem("Red Light Green Light");
    private NativeItem game2 = new NativeItem("Glass Bridge");
    private bool redLight = false;

    private NativeSeparatorItem empty = new NativeSeparatorItem("");
    private NativeItem cleanUp = new NativeItem("Clean Up And Reset Games");
    private NativeSeparatorItem settings = new NativeSeparatorItem("Settings"); // Settings Separator
    /// <summary>
    /// Timer values are in seconds.
    /// </summary>
    private NativeListItem<int> gameLength = new NativeListItem<int>("Set Timer Duration", 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180);
    private NativeListItem<int> pedAmount = new NativeListItem<int>("Set No. of Peds", 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 70, 80, 90, 100, 120, 140, 160, 180, 200, 240, 280, 320, 360, 400, 455);
    /// <summary>
    /// Distances in meters from a shot ped within which others react.
    /// </summary>
    private NativeListItem<float> reactionDistance = new NativeListItem<float>("Set distance for reactions to shots", 0.0f, 0.5f, 1.0f, 1.5f, 2.0f, 2.5f, 3.0f, 3.5f, 4.0f, 4.5f, 5.0f);

    private List<Prop> props = new List<Prop>();
    private List<Ped> spawnedPeds = new List<Ped>();
    private Random rand = new Random();

    // Per-ped tracking
    private class PedInfo
    {
        public int nextShootTime = -1;
        public bool hasBeenMarkedMoving = false;
        public bool timesUp = false;
    }
    private Dictionary<Ped, PedInfo> pedInfos = new Dictionary<Ped, PedInfo>();
    private Color color = Color.FromArgb(100, 0, 100, 0);
    private Vector3 safeZoneCenter = new Vector3(1497.61f, 3194.94f, 39.42f);
    private float safeZoneRadius = 50f;

    private int playerAmount = 50; // Default amount
    private int gameDuration = 120; // Default duration in seconds
    private float reactDistance = 1.5f; // Default distance in meters

    private int survivingPeds = 0;

    private bool greenLight = false;

    private int redLightStartTime = -1;
    private const int ALL_CLEAR_DELAY = 5000; // 5.0 seconds
    private const int RED_LIGHT_TIMEOUT = 15000; // 15.0 seconds

    private int allClearStartTime = -1;

    private bool allMovingPedsKilled = false;

    private bool playerSurvived = false;

    private bool wastedReset = false;

    private bool isGreenLightPhase = false;
    private int greenLightStartTime = -1;
    private int greenLightDuration = 4000; // 4 seconds, adjust as needed


    private bool countdownActive = false;
    private int countdownEndTime = 0;
    private int countdownLastDisplayTime = 0;

    // Initialize properties, methods etc. and create a NativeUI MainMenu
    public SquidGame()
    {
        Tick += OnTick;
        KeyDown += OnKeyDown;

        game1.Activated += OnGame1Activated;
        game2.Activated += OnGame2Activated;
        cleanUp.Activated += OnCleanUpActivated;

        gameLength.Activated += OnSettingsActivated;
        pedAmount.Activated += OnSettingsActivated;
        reactionDistance.Activated += OnSettingsActivated;

        InitialiseMenu();
    }

    // Check for associated  keys in file
    private void LoadConfig()
    {
        config = ScriptSettings.Load("scripts\\SquidGame.ini");
        // Falls back to L when the ini file or key is missing.
        menuKey = config.GetValue<Keys>("SETTINGS", "Toggle Menu", Keys.L);
    }

    // teleport ped to position instantly
    private void TeleportHeading(Vector3 position, float heading)
    {
        player.Position = position;
        player.Heading = heading;
    }

    // create a NativeUI MainMenu with Games / Settings sections
    private void InitialiseMenu()
    {
        pool.Add(mainMenu);  // enable NativeMenu to show to player, named mainMenu

        // Add NativeMenu Separators 
        mainMenu.Add(games); // Header for Games
        mainMenu.Add(game1); // Game1 Selectable
        mainMenu.Add(game2); // Game2 Selectable

        mainMenu.Add(empty); // empty ROW
        mainMenu.Add(cleanUp);

        mainMenu.Add(settings); // Header for Settings
        mainMenu.Add(gameLength); // item selection for game length
        mainMenu.Add(pedAmount); // item selection for no. of peds
        mainMenu.Add(reactionDistance); // item selection for reaction distance
        LoadConfig();
    }

    private void OnSettingsActivated(object sender, EventArgs e) // Handle Settings
    {
        // Settings only apply when an item is activated, and take effect at the next game start.
        playerAmount = pedAmount.SelectedItem; // add variables called playerAmount and update with pedAmount.SelectedItem
        gameDuration = gameLength.SelectedItem; // add variables called gameDuration and update with gameLength.SelectedItem
        reactDistance = reactionDistance.SelectedItem; // add variables called reactDistance and update with reactionDistance.SelectedItem
        Notification.PostTicker("Settings Updated!", false, true); // show NativeUI Notification
    }

    private void OnGame1Activated(object sender, EventArgs e) // Handle Games
    {
        Screen.FadeOut(1000); // Fade the screen out 
        Script.Wait(1000); // wait on fade
        Screen.FadeIn(1000); // Fade the screen in

        TeleportHeading(game1Pos, game1Heading); // enable a function to teleport peds to game 1, passing in game1Pos (teleport X) and game1Heading (teleport Heading)

        // ResetGame empties props, so the track pieces below are created fresh on every start.
        ResetGame(); // Reset the game to get rid of existing ones

        // create the game
        if (props.Count == 0)
        {
            props.Add(CreateProp("stt_prop_stunt_track_start", new Vector3(1614.97f, 3252.39f, 32.24f), new Vector3(0, 0, 105))); // Start point of race track / Check point 1
            props.Add(CreateProp("stt_prop_stunt_track_start", new Vector3(1627.91f, 3204.09f, 32.24f), new Vector3(0, 0, 105))); // Another track / Check point 2
            props.Add(CreateProp("stt_prop_stunt_track_straight", new Vector3(1716.74f, 3258.95f, 32.24f), new Vector3(0, 0, -165))); // Long track but for deco / Check point 3 <-- Check point 1
            props.Add(CreateProp("stt_prop_stunt_track_straight", new Vector3(1523.55f, 3207.19f, 32.24f), new Vector3(0, 0, -165))); // Long track but for deco / Check point 4 <-- Check point 2
        }

        // Spawn peds in area
        Vector3 spawnCorner1 = new Vector3(1691f, 3230f, 41f);
        Vector3 spawnCorner2 = new Vector3(1706f, 3268f, 41f);
        // Peds are scattered uniformly over the rectangle between the two corners, all at the first
        // corner's height.
        SpawnRandomPedsInArea(spawnCorner1, spawnCorner2, playerAmount); // pass in parameters (spawnCorner1, spawnCorner2 and playerAmount) 

        ResetSniperTimers();

        mainMenu.Visible = false; // turn off menu entirely

        // Ensure player PedInfo exists
        if (!pedInfos.ContainsKey(player))
            pedInfos[player] = new PedInfo();

        // Script.Wait blocks this script, so nothing else ticks during the pause before the
        // countdown and first green light.
        Script.Wait(2000); // wait 2 seconds to give player mental preparation

        StartCountdownTimer();

        GreenLight();
    }

    private void OnGame2Activated(object sender, EventArgs e)
    {
        ResetGame();

        Screen.ShowSubtitle("Under Construction!", 2000);
    }

    private void OnCleanUpActivated(object sender, EventArgs e)
    {
        ResetGame(); // calls ResetGame function to delete existing objects
    }

    private void OnTick(object sender, EventArgs e)
    {
        player = Game.Player.Character;
        pool.Process(); // update pool items in the NativeMenu

        currentTime = Game.GameTime;

        // Game logic runs at most once per 100 ms, so shot chances, the 50% picks and the
        // all-clear timer all advance in 100 ms steps, not per frame.
        if (currentTime - lastCheckTime >= 100)
        {
            if (redLight)
            {
                RedLightKill();
                SniperRandomizedShoot();
                RedLightTimer();
            }

            lastCheckTime = currentTime;
            SafeZonePed();
        }

        // Check for green light phase transition
        if (isGreenLightPhase)
        {
            // Green light lasts greenLightDuration (4000 ms) from GreenLight(), then StopRunning
            // freezes peds and red light starts about 2 seconds later.
            if (currentTime - greenLightStartTime >= greenLightDuration)
            {
                StopRunning(); // switches to redlight
                // Clearing the flag makes this switch fire once per green light; GreenLight sets
                // it again.
                isGreenLightPhase = false; // optional: reset so it doesn't loop
            }
        }

        if (greenLight)
        {
            World.DrawMarker(MarkerType.DebugSphere, player.Position + (player.UpVector * 1.5f), Vector3.Zero, Vector3.Zero, Vector3.One * 0.05f, Color.Green, false);
        }
        else if (redLight)
        {
            World.DrawMarker(MarkerType.DebugSphere, player.Position + (player.UpVector * 1.5f), Vector3.Zero, Vector3.Zero, Vector3.One * 0.05f, Color.Red, false);
        }

        CountdownTimer();
        // The reset waits for respawn: death sets the flag, and ResetGame only runs once the
        // player is alive again.
        if (player.IsDead && !(wastedReset == true))
        {
            wastedReset = true;
        }

        if (wastedReset == true && player.IsAlive == true)
        {
            ResetGame();
            wastedReset = false;
        }
    }
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == menuKey)
        {
            mainMenu.Visible = mainMenu.Visible ? false : true; // toggle mainmenu with boolean flip
        }
    }

    // Encapsulation
    private void GreenLight()
    {
        greenLight = true;
        redLight = false;
        PlaySound();
        foreach (Ped ped in spawnedPeds)
        {
            ped.Task.RunTo(new Vector3(1040f, 3075f, 42f), true);
        }
        greenLightStartTime = Game.GameTime;
        isGreenLightPhase = true;
    }

    /// <summary>
    /// async void so the 2 second pause before red light does not block the tick; RedLight itself
    /// re-checks countdownActive, so a reset or time-out during the pause leaves red light off.
    /// </summary>
    private async void StopRunning()
    {
        if (countdownActive == true)
        {
            foreach (var target in spawnedPeds)
            {
                target.Task.StandStill(-1);
            }

            ResetSniperTimers();
            await Task.Delay(2000);
            RedLight();
        }
    }
    private void RedLight()
    {
        if (countdownActive)
        {
            redLight = true;
            greenLight = false;
            redLightStartTime = Game.GameTime;
            allClearStartTime = -1;
        }
    }

    private void RedLightKill()
    {
        foreach (var ped in spawnedPeds)
        {
            if (ped.IsAlive && ped.Speed > 0.001f)
            {
                // A movement-during-red marker, not a visual change: an opacity of -1 is read back
                // in SniperRandomizedShoot and RedLightTimer to keep targeting a ped after it
                // stops, and only ResetSniperTimers clears it.
                ped.SetOpacity(-1);
            }
        }
    }
    // sound function
    private void PlaySound()
    {
        string soundFile = "scripts\\SquidGame\\RedLightGreenLight.mp3";
        if (File.Exists(soundFile))
        {
            // Each green light stops and disposes the previous playback before starting a new one;
            // ResetGame disposes the last.
            output?.Dispose();
            wave?.Dispose();
            volumeStream?.Dispose();
            wave = new Mp3FileReader(soundFile);
            volumeStream = new WaveChannel32(wave);
            volumeStream.Volume = 1.0f; // You can still change volume here
            output = new DirectSoundOut();
            output.Init(volumeStream);
            output.Play();
        }
        else
        {
            Screen.ShowSubtitle("Sound file not found: " + soundFile, 2500);
        }
    }

    private void SphereDebug()
    {
    }

    private Prop CreateProp(string propName, Vector3 pos, Vector3 rotation)
    {
        return World.CreateProp(propName, pos, rotation, false, false);
    }
    private void SpawnRandomPedsInArea(Vector3 corner1, Vector3 corner2, int amount)
    {
        float minX = Math.Min(corner1.X, corner2.X);
        float maxX = Math.Max(corner1.X, corner2.X);
        float minY = Math.Min(corner1.Y, corner2.Y);
        float maxY = Math.Max(corner1.Y, corner2.Y);
        float fixedZ = corner1.Z; // or corner2.Z, if you want Z fixed to one of them

        for (int i = 0; i < amount; i++)
        {
            float x = (float)(minX + rand.NextDouble() * (maxX - minX));
            float y = (float)(minY + rand.NextDouble() * (maxY - minY));
            Vector3 spawnPos = new Vector3(x, y, fixedZ);

            // Spawn heading matches game1Heading so peds face the same way as the player.
            Ped ped = World.CreateRandomPed(spawnPos, game1Heading);
            if (ped != null && ped.Exists())
            {
                // Only peds that really spawned are tracked, so fewer than the chosen amount may
                // appear.
                spawnedPeds.Add(ped);
            }
        }
    }

    private void DeleteSpawnedPeds()
    {
        foreach (var ped in spawnedPeds)
        {
            if (ped != null && ped.Exists())
            {
                ped.Delete();
            }
        }
        spawnedPeds.Clear();
    }

    private void ResetSniperTimers()
    {
        // This also drops the player's entry; the player is re-added only once seen moving during
        // red light, or when time runs out.
        pedInfos.Clear();

        foreach (var ped in spawnedPeds)
        {
            if (ped.Exists() && ped.IsAlive)
            {
                ped.ResetOpacity();

                pedInfos[ped] = new PedInfo();
            }
        }
    }
    private int RandomInt(int min, int max)
    {
        return rand.Next(min, max);
    }

    private void SniperRandomizedShoot()
    {
        // Also called only during red light, but the guard keeps it inert if red light ended in
        // between.
        if (!redLight) return;

        int now = Game.GameTime;

        // EXTRA player check
        if (!playerSurvived && player.Speed > 0.01f)
        {
            if (!pedInfos.ContainsKey(player)) pedInfos[player] = new PedInfo();
            pedInfos[player].hasBeenMarkedMoving = true;
        }

        foreach (var ped in spawnedPeds)
        {
            if (!ped.Exists() || !ped.IsAlive) continue;

            // Peds already fleeing, ragdolled or moving are skipped; each still ped then has a 50%
            // chance per 100 ms check to get Speed forced to 1, which makes the loop below treat
            // it as moving, so red light picks random extra victims.
            if (ped.IsFleeing || ped.IsRagdoll || ped.Speed > 0.005f) continue;

            if (rand.NextDouble() < 0.5)
            {
                ped.Speed = 1.0f;

                if (!pedInfos.ContainsKey(ped)) pedInfos[ped] = new PedInfo();
                pedInfos[ped].hasBeenMarkedMoving = true;
            }
        }

        // Work on a copy to avoid collection-modified exceptions
        foreach (var ped in spawnedPeds.ToList())
        {
            if (!ped.Exists() || !ped.IsAlive) continue;

            if (!pedInfos.ContainsKey(ped))
            {
                pedInfos[ped] = new PedInfo();
            }

            var info = pedInfos[ped];

            // Only target peds that are moving or were previously marked as moving
            if (info.timesUp || ped.Speed > 0.001f || ped.Opacity == -1)
            {
                info.hasBeenMarkedMoving = true;

                // Timing setup
                if (info.nextShootTime == -1)
                {
                    // The first shot lands 500 to 3999 ms after a ped is first caught, as
                    // Random.Next excludes its upper bound.
                    info.nextShootTime = now + RandomInt(500, 4000);
                }

                if (now >= info.nextShootTime)
                {
                    // Shoot
                    Vector3 start = new Vector3(1535f, 3205f, 60f);
                    // Every shot starts from one fixed high point and aims at the target's head
                    // bone.
                    Vector3 end = ped.Bones[Bone.SkelHead].Position;
                    World.ShootSingleBullet(start, end, 100, WeaponHash.HeavySniper, null, true, false, true, -1f);
                    ped.Ragdoll();
                    ped.ApplyForce(ped.ForwardVector * -12, Vector3.One, ForceType.MaxForceRot2);

                    // Pressure and Suspense

                    foreach (var target in spawnedPeds)
                    {
                        if (target == ped || !target.Exists() || !target.IsAlive) continue;

                        float distance = target.Position.DistanceTo(ped.Position);
                        // Bystanders within reactDistance of a shot ped either cower or flee,
                        // 50/50; either way they are marked moving and, being in motion, become
                        // targets themselves. With a distance of 0 almost nobody reacts.
                        if (distance <= reactDistance)
                        {
                            if (rand.NextDouble() < 0.5)
                            {
                                target.Task.Cower(-1);
                                if (pedInfos.ContainsKey(target))
                                {
                                    pedInfos[target].hasBeenMarkedMoving = true;
                                }
                                else
                                {
                                    pedInfos[target] = new PedInfo { hasBeenMarkedMoving = true };
                                }
                            }
                            else
                            {
                                target.Task.FleeFrom(ped);
                                if (pedInfos.ContainsKey(target))
                                {
                                    pedInfos[target].hasBeenMarkedMoving = true;
                                }
                                else
                                {
                                    pedInfos[target] = new PedInfo { hasBeenMarkedMoving = true };
                                }
                            }
                        }
                    }

                    // After firing, the same ped can be shot again 1000 to 2499 ms later if it is
                    // still a target.
                    info.nextShootTime = now + RandomInt(1000, 2500); // cooldown before next shot
                }
            }
        }

        // Duplicate targeting code for the USER :D
        if (!playerSurvived && pedInfos.ContainsKey(player))
        {
            var info = pedInfos[player];
            // The player is only targeted while moving or after time runs out; the opacity marker
            // is never set on the player.
            if (info.timesUp || player.Speed > 0.001f)
            {
                if (info.nextShootTime == -1) info.nextShootTime = now + RandomInt(500, 2000);
                if (now >= info.nextShootTime)
                {
                    Vector3 start = new Vector3(1535f, 3205f, 60f);
                    Vector3 end = player.Bones[Bone.SkelHead].Position;
                    World.ShootSingleBullet(start, end, 100, WeaponHash.HeavySniper, null, true, false, true, -1f);
                    player.Ragdoll();
                    player.ApplyForce(player.ForwardVector * -12, Vector3.One, ForceType.MaxForceRot2);

                    // The player's cooldown between shots is 2000 to 3999 ms, longer than for
                    // peds.
                    info.nextShootTime = now + RandomInt(2000, 4000);
                }
            }
        }
    }

    private void EndRedLightPhase()
    {
        redLight = false;
        allMovingPedsKilled = true;
        Screen.ShowSubtitle("Red Light phase ended.", 2500);
    }

    private bool IsInSafeZone(Ped ped)
    {
        return ped.Position.DistanceTo(safeZoneCenter) <= safeZoneRadius;
    }

    private void SafeZonePed()
    {
        if (countdownActive == true)
        {
            foreach (Ped ped in spawnedPeds)
            {
                if (ped.Exists() && ped.IsAlive)
                {
                    if (IsInSafeZone(ped))
                    {
                        // A ped reaching the safe zone is removed from tracking and deleted, so it
                        // can no longer be shot and counts once as a survivor.
                        pedInfos.Remove(ped);
                        ped.Delete();

                        // Count survivor
                        survivingPeds++;
                    }
                }
            }

            // Reaching the zone teleports the player high above it, ends targeting through
            // playerSurvived and the removed entry, and hands over a sniper rifle.
            if (IsInSafeZone(player))
            {
                TeleportHeading(new Vector3(1536f, 3187f, 133f), 325);
                Notification.PostTicker("You survived the Red Light Green Light Minigame!", false, true);
                playerSurvived = true;


                pedInfos.Remove(player);
                player.Weapons.Give(WeaponHash.SniperRifle, 0, true, false);
               
            }
        }

    }

    private void RedLightTimer()
    {
        // A ped counts as moving if it has speed or still carries the -1 opacity marker, so marked
        // peds hold off the all-clear until they are dead or deleted.
        bool anyMoving = spawnedPeds.Any(p => p.Exists() && p.IsAlive && (p.Speed > 0.001f || p.Opacity == -1));

        // Timer that ends round when no peds are moving
        if (countdownActive)
        {
            if (anyMoving)
            {
                allClearStartTime = -1; // reset timer
            }
            else
            {
                // No ped is moving
                if (allClearStartTime == -1)
                {
                    // Start the countdown when all are still
                    allClearStartTime = currentTime;
                }
                else if (currentTime - allClearStartTime >= ALL_CLEAR_DELAY)
                {
                    greenLight = true;  // Move to next phase / your desired state
                    redLight = false;
                    Screen.ShowSubtitle("Green Light! You may move now.");
                    GreenLight(); // Trigger the Green Light Mechanism >:D
                }
            }
            // Independently, red light never lasts more than 15000 ms from its start, even with
            // peds still moving; an all-clear in this same check has already ended it.
            if (redLight && currentTime - redLightStartTime >= RED_LIGHT_TIMEOUT)
            {
                greenLight = true;  // Move to next phase / your desired state
                redLight = false;
                Screen.ShowSubtitle("Green Light! (Timeout)");

                GreenLight();
            }
        }
    }

    // Start countdown timer
    private void StartCountdownTimer()
    {
        countdownActive = true;
        // Duration is in seconds; for 120 the end is GameTime + 120000 ms.
        countdownEndTime = Game.GameTime + (gameDuration * 1000);
        countdownLastDisplayTime = 0; // reset display time so countdown updates right away
    }

    private void CountdownTimer()
    {
        if (!countdownActive)
            return;

        int timeLeftMs = countdownEndTime - Game.GameTime;

        // Time up forces a permanent red light: every living ped and a player who has not survived
        // become targets regardless of movement, with first shots 200 to 799 ms away. Clearing
        // countdownActive stops safe-zone checks and the green light switch, so no one can escape
        // afterwards.
        if (timeLeftMs <= 0)
        {
            // Time's up handling
            if (playerSurvived)
            {
                Screen.ShowHelpText($"Time's up! You and {survivingPeds} other peds survived!", 8000, true, false);
            }
            else
            {
                Screen.ShowHelpText($"Time's up! Only {survivingPeds} survived.", 8000, true, false);
            }

            redLight = true;
            greenLight = false;

            // FASTER SNIPER MODE ON TIME'S UP
            foreach (var ped in spawnedPeds)
            {
                if (ped.Exists() && ped.IsAlive)
                {
                    if (!pedInfos.ContainsKey(ped))
                        pedInfos[ped] = new PedInfo();

                    pedInfos[ped].timesUp = true;
                    pedInfos[ped].nextShootTime = Game.GameTime + RandomInt(200, 800);
                }
            }

            if (!playerSurvived)
            {
                if (!pedInfos.ContainsKey(player))
                    pedInfos[player] = new PedInfo();

                pedInfos[player].timesUp = true;
                pedInfos[player].nextShootTime = Game.GameTime + RandomInt(200, 800);
            }

            countdownActive = false;
        }
        else
        {
            // Throttle display updates to once per second
            if (Game.GameTime - countdownLastDisplayTime >= 1000)
            {
                countdownLastDisplayTime = Game.GameTime;

                // Integer division drops partial seconds; 95400 ms shows as 01:35.
                int totalSeconds = timeLeftMs / 1000;
                int minutes = totalSeconds / 60;
                int seconds = totalSeconds % 60;
                string timeFormatted = $"{minutes:D2}:{seconds:D2}";

                Screen.ShowSubtitle("⏱ Time Left: " + timeFormatted, 1000);
            }
        }
    }




    /// <summary>
    /// Blocks for the fade; flags are cleared before anything is deleted so the per-tick logic
    /// stops acting on the objects being removed.
    /// </summary>
    private void ResetGame()
    {
        Screen.FadeOut(1000); // Fade the screen out 
        Script.Wait(1000);

        // Halts all ongoing logic
        redLight = false;
        greenLight = false;

        isGreenLightPhase = false;
        redLightStartTime = -1; // resets Time
        greenLightStartTime = -1; // resets Time
        allClearStartTime = -1; // resets Time

        countdownActive = false;
        countdownEndTime = 0;
        countdownLastDisplayTime = 0;

        // states
        playerSurvived = false;
        survivingPeds = 0;

        // Stop & clean up sound objects to prevent memory leak
        if (output != null)
        {
            output.Stop();
            output.Dispose();
            output = null;
        }
        if (wave != null)
        {
            wave.Dispose();
            wave = null;
        }
        if (volumeStream != null)
        {
            volumeStream.Dispose();
            volumeStream = null;
        }

        foreach (Ped ped in spawnedPeds)
        {
            if (ped.Exists()) ped.Delete();
        }
        spawnedPeds.Clear();

        // Clear pedInfo
        pedInfos.Clear();

        // remove created props
        foreach (Prop prop in props)
        {
            if (prop != null && prop.Exists()) prop.Delete();
        }
        props.Clear();

        Screen.FadeIn(1000); // Fade the screen in
        Screen.ShowSubtitle("Game has been reset.", 2000);
    }
}
