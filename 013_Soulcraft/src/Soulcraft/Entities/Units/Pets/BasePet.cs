/*
 * Defines a neutral companion unit with idle and walk states that ignores all damage and has a
 * circle effect beneath it. The unit is non-solid, immune to stun, knockback and buffs, and moves
 * faster than its default turn rate would suggest. LoadResources creates and activates the circle.
 * Because the circle is unmanaged, Tick moves it and Render runs it.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AI.States.Pets;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Skills;
using Soulcraft.Effects;
using Soulcraft.Entities;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Pets
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class BasePet : BaseUnit
    {
        public BaseEntity TargetEntity;

        protected EditorEffect petEffect;

        #region Constructor

        public BasePet()
            : this("Pet", Vector.Zero, Vector.Zero)
        { }

        public BasePet(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        { }

        public BasePet(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            IsGlobal = true;
			// DefaultScale and Scale both start at 1.5 on every axis.
			DefaultScale = Scale = Vector.One * 1.5f;
            Team = UnitTeam.Neutral;
            IsSolid = false;
            Stunable = false;
            AllowKnockback = false;
            RecieveFriendlyFire = false;
            IgnoreBuffs = true;
			
            BaseMoveSpeed = 7f;
            // MoveSpeed starts at the base value of 7.
            MoveSpeed = BaseMoveSpeed;
			BaseTurnSpeed = 4.5f;

            fsm = new StateMachine(this);
            fsm.Add((int)StateName.PetIdle, new BasePetIdleState());
            fsm.Add((int)StateName.Walk, new BasePetWalkState());
        }

        #endregion
		
		/// <summary>
		/// Empty override, so a pet never loses health from any dealer.
		/// </summary>
		public override void TakeDamage(ICaster dealer, Engine.Damage damage, bool showGetHit = true)
        {
        }
		
        public override void Tick()
        {
            base.Tick();
            if (petEffect != null)
            {
                // Keeps the unmanaged circle under the pet; it stays null until LoadResources
                // runs.
                petEffect.Effect.Position = Position;
            }
        }

        public override void Render()
        {
            base.Render();
            if (petEffect != null)
            {
                petEffect.Effect.Run();
            }
        }

        public override void LoadResources()
        {
            base.LoadResources();
            if (petEffect == null)
            {
                // Activated at the pet's position when resources first load; the null check
                // prevents a second circle.
                petEffect = new EditorEffect("PetCircle", false);
                petEffect.Effect.IsManaged = false;
                petEffect.Effect.Activate(Position);
            }
        }
    }
}
