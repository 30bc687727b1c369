// Stand-in for the game as ScriptHookVDotNet v3 shows it: its clock, the player, the world and the enums the script uses.
// Advance, Press, GetAllPeds and GetAllProps are the host's side.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GTA.Math;

namespace GTA
{
    public enum Control { FrontendUp, FrontendDown, FrontendLeft, FrontendRight, FrontendAccept, FrontendCancel }
    public enum MarkerType { DebugSphere }
    public enum Bone { SkelHead }
    public enum WeaponHash { HeavySniper, SniperRifle }
    public enum ForceType { MaxForceRot2 }

    public sealed class Player
    {
        public Ped Character { get; } = World.Add(new Ped(Vector3.Zero, 0f));
    }

    public static class Game
    {
        private static readonly HashSet<Control> justPressed = new HashSet<Control>();

        public static Player Player { get; } = new Player();
        public static int GameTime { get; private set; }

        public static bool IsControlJustPressed(Control control)
        {
            return justPressed.Contains(control);
        }

        // A control pressed in the coming frame.
        public static void Press(Control control)
        {
            justPressed.Add(control);
        }

        // Moves the clock, and the world with it, by ms.
        public static void Advance(int ms)
        {
            GameTime += ms;
            foreach (Ped ped in World.GetAllPeds()) ped.Update(ms);
        }

        internal static void EndFrame()
        {
            justPressed.Clear();
            World.EndFrame();
        }
    }

    public static class World
    {
        private static readonly List<Entity> entities = new List<Entity>();
        private static Color drawn;
        private static Color lastDrawn;

        public static Prop CreateProp(string model, Vector3 position, Vector3 rotation, bool dynamic, bool placeOnGround)
        {
            return Add(new Prop { Position = position });
        }

        public static Ped CreateRandomPed(Vector3 position, float heading)
        {
            return Add(new Ped(position, heading));
        }

        public static void DrawMarker(MarkerType type, Vector3 position, Vector3 direction, Vector3 rotation, Vector3 scale, Color color, bool bobUpAndDown)
        {
            drawn = color;
        }

        // Hits the living ped whose head is at the end point.
        public static void ShootSingleBullet(Vector3 start, Vector3 end, int damage, WeaponHash weapon, Ped owner, bool audible, bool invisible, bool perfectAccuracy, float speed)
        {
            Ped hit = GetAllPeds().FirstOrDefault(p => p.IsAlive && p.Bones[Bone.SkelHead].Position.DistanceTo(end) < 0.01f);
            bool kills = hit != null && damage >= 100;
            Console.WriteLine($"[shot] {weapon} from {start}: " + (hit == null ? "missed" : (kills ? "killed " : "hit ") + hit));
            if (kills) hit.Kill();
        }

        public static Ped[] GetAllPeds()
        {
            return entities.OfType<Ped>().ToArray();
        }

        public static Prop[] GetAllProps()
        {
            return entities.OfType<Prop>().ToArray();
        }

        internal static T Add<T>(T entity) where T : Entity
        {
            entities.Add(entity);
            return entity;
        }

        internal static void Remove(Entity entity)
        {
            entities.Remove(entity);
        }

        // Tells a change of the marker's colour once, not every frame.
        internal static void EndFrame()
        {
            if (!drawn.IsEmpty && drawn != lastDrawn) Console.WriteLine($"[marker] {drawn.Name} sphere");
            lastDrawn = drawn;
            drawn = Color.Empty;
        }
    }
}
