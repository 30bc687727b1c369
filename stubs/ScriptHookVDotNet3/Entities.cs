// Stand-in for ScriptHookVDotNet v3's entities: peds run in straight lines at 5 m/s, die from a bullet of 100 damage,
// and the player is back where he fell 5 s after his death. There is no physics.
using System;
using GTA.Math;

namespace GTA
{
    public abstract class Entity
    {
        private bool deleted;

        public virtual Vector3 Position { get; set; }

        public bool Exists()
        {
            return !deleted;
        }

        public void Delete()
        {
            deleted = true;
            World.Remove(this);
        }
    }

    public sealed class Prop : Entity
    {
    }

    public sealed class Ped : Entity
    {
        private const float RunSpeed = 5f;
        private const int RespawnDelay = 5000;
        private static int count;
        private readonly int id = ++count;
        private Vector3 position;
        private Vector3? target;
        private Ped fleeFrom;
        private float? speed;
        private int respawnTime = -1;

        internal Ped(Vector3 position, float heading)
        {
            this.position = position;
            Heading = heading;
            Task = new PedTasks(this);
            Bones = new PedBones(this);
            Weapons = new WeaponCollection(this);
        }

        public override Vector3 Position
        {
            get { return position; }
            set { position = value; Begin(null, null); }
        }

        public float Heading { get; set; }
        public bool IsAlive { get; private set; } = true;
        public bool IsDead => !IsAlive;
        public bool IsFleeing => fleeFrom != null;
        public bool IsRagdoll { get; private set; }
        public int Opacity { get; private set; } = 255;
        public PedTasks Task { get; }
        public PedBones Bones { get; }
        public WeaponCollection Weapons { get; }
        public Vector3 ForwardVector => new Vector3((float)-System.Math.Sin(Heading * System.Math.PI / 180), (float)System.Math.Cos(Heading * System.Math.PI / 180), 0f);
        public Vector3 UpVector => new Vector3(0f, 0f, 1f);

        public float Speed
        {
            get { return !IsAlive || !Exists() ? 0f : speed ?? (target != null || fleeFrom != null ? RunSpeed : 0f); }
            set { speed = value; }
        }

        public void SetOpacity(int alpha)
        {
            Opacity = alpha;
        }

        public void ResetOpacity()
        {
            Opacity = 255;
        }

        public void Ragdoll()
        {
            IsRagdoll = true;
        }

        /// <summary>
        /// This stub has an empty body, so the ped is not pushed, whereas SHVDN applies the force
        /// to the entity through the game's physics.
        /// </summary>
        public void ApplyForce(Vector3 direction, Vector3 rotation, ForceType forceType)
        {
        }

        public override string ToString()
        {
            return this == Game.Player.Character ? "the player" : "ped " + id;
        }

        // A new task, a stop or a death ends the one before, a ragdoll and a set speed.
        internal void Begin(Vector3? runTo, Ped fleeingFrom)
        {
            target = runTo;
            fleeFrom = fleeingFrom;
            speed = null;
            IsRagdoll = false;
        }

        internal void Kill()
        {
            IsAlive = false;
            Begin(null, null);
            if (this != Game.Player.Character) return;
            respawnTime = Game.GameTime + RespawnDelay;
            Console.WriteLine("[death] the player died");
        }

        internal void Update(int ms)
        {
            if (respawnTime >= 0 && Game.GameTime >= respawnTime)
            {
                IsAlive = true;
                respawnTime = -1;
                Console.WriteLine("[respawn] the player is back");
            }
            if (!IsAlive) return;

            // A fleeing ped runs toward a point far off on the side away from the one it flees.
            Vector3 away = fleeFrom == null ? Vector3.Zero : position - fleeFrom.position;
            Vector3 to = target ?? position + away * (1000f / System.Math.Max(away.DistanceTo(Vector3.Zero), 0.01f));
            float distance = position.DistanceTo(to);
            float step = RunSpeed * ms / 1000f;
            if (distance <= step)
            {
                position = to;
                target = null;
            }
            else
            {
                position = position + (to - position) * (step / distance);
            }
        }
    }

    public sealed class PedTasks
    {
        private readonly Ped ped;

        internal PedTasks(Ped ped)
        {
            this.ped = ped;
        }

        public void RunTo(Vector3 position, bool ignorePaths)
        {
            ped.Begin(position, null);
        }

        /// <summary>
        /// The duration is ignored here, so the ped stands until its next task, whereas in the game
        /// the task ends after duration milliseconds.
        /// </summary>
        public void StandStill(int duration)
        {
            ped.Begin(null, null);
        }

        public void Cower(int duration)
        {
            ped.Begin(null, null);
        }

        public void FleeFrom(Ped attacker)
        {
            ped.Begin(null, attacker);
        }
    }

    public sealed class PedBones
    {
        private readonly Ped ped;

        internal PedBones(Ped ped)
        {
            this.ped = ped;
        }

        /// <summary>
        /// In this stub every bone is a fixed point 0.7 m above the ped's position, whereas in the
        /// game a bone follows the model's skeleton and animation.
        /// </summary>
        public PedBone this[Bone bone] => new PedBone(ped.Position + new Vector3(0f, 0f, 0.7f));
    }

    public sealed class PedBone
    {
        internal PedBone(Vector3 position)
        {
            Position = position;
        }

        public Vector3 Position { get; }
    }

    public sealed class WeaponCollection
    {
        private readonly Ped owner;

        internal WeaponCollection(Ped owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// This stub only prints, and the ped gets no weapon, unlike SHVDN, which puts the weapon
        /// in the ped's inventory.
        /// </summary>
        public void Give(WeaponHash weapon, int ammo, bool equipNow, bool isAmmoLoaded)
        {
            Console.WriteLine($"[weapon] {weapon} given to {owner}");
        }
    }
}
