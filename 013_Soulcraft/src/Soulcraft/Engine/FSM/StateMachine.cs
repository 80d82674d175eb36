using System.Collections.Generic;
using Soulcraft.Entities.Units;

namespace Soulcraft.Engine.FSM
{
    /// <summary>
    /// Runs the <see cref="State"/>s of one <see cref="BaseUnit"/>. States are added under an
    /// integer key; setting <see cref="State"/> leaves the running state and enters the new one,
    /// and <see cref="Tick"/> updates the running state.
    /// </summary>
    public class StateMachine
    {
        #region Fields

        private readonly BaseUnit owner;

        private readonly Dictionary<int, State> states;

        private State currentState;

        private int currentKey;

        /// <summary>
        /// False until the running state got its OnEntry call. The first added state runs from the
        /// first Tick on, so it is entered there.
        /// </summary>
        private bool entered;

        #endregion

        #region Properties

        /// <summary>
        /// Key of the running state. Setting it calls OnExit on the running state and OnEntry on
        /// the state added under the new key; a key without a state stops the machine until a
        /// known key is set.
        /// </summary>
        public int State
        {
            get { return this.currentKey; }
            set
            {
                if (this.currentState != null && this.entered)
                {
                    this.currentState.OnExit();
                }

                this.currentKey = value;
                this.states.TryGetValue(value, out this.currentState);
                this.entered = true;
                if (this.currentState != null)
                {
                    this.currentState.OnEntry();
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty state machine for the given unit.
        /// </summary>
        public StateMachine(BaseUnit setOwner)
        {
            this.owner = setOwner;
            this.states = new Dictionary<int, State>();
            this.currentKey = (int)UnitAIStates.None;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a state under the given key and hands it this machine and its unit. The first
        /// added state is the one the machine starts with.
        /// </summary>
        public void Add(int key, State state)
        {
            state.StateMachine = this;
            state.Unit = this.owner;
            this.states[key] = state;

            if (this.states.Count == 1 && this.currentState == null)
            {
                this.currentKey = key;
                this.currentState = state;
                this.entered = false;
            }
        }

        /// <summary>
        /// Updates the running state, entering it first if it has not been entered yet.
        /// </summary>
        public void Tick()
        {
            if (this.currentState == null)
            {
                return;
            }

            if (!this.entered)
            {
                this.entered = true;
                this.currentState.OnEntry();
            }

            this.currentState.OnUpdate();
        }

        #endregion
    }
}
