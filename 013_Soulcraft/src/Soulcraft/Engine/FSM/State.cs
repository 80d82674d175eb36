namespace Soulcraft.Engine.FSM
{
    /// <summary>
    /// Represents a state of an <see cref="Entities.Units.BaseUnit"/>.
    /// Examples of a state are walking, attacking or dying.
    /// <para/>
    /// States are normally used with <see cref="StateMachine"/>s.
    /// </summary>
    public abstract class State
    {

        #region Properties

        /// <summary>
        /// The <see cref="StateMachine"/> which this state is currently running on. If
        /// this state is not running on any <see cref="StateMachine"/>, this property
        /// is <c>null</c>.
        /// </summary>
        internal StateMachine StateMachine
        {
            // Assigned by the owning StateMachine while this state runs on it; nothing in this
            // class sets it other than the constructor.
            get;
            set;
        }

        /// <summary>
        /// The actual <see cref="Entities.Units.BaseUnit"/> which this state belongs to.
        /// This can be <c>null</c>, if the state is not added to a <see cref="StateMachine"/>.
        /// </summary>
        internal Entities.Units.BaseUnit Unit
        {
            // Stays null until the state is added to a StateMachine, so a state should not rely on
            // Unit before OnEntry is called.
            get;
            set;
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructs a new <see cref="State"/>.
        /// </summary>
        public State()
        {
            // A newly constructed state starts detached; a StateMachine reference appears only
            // once a machine takes the state.
            StateMachine = null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when this <see cref="State"/> enters the <see cref="StateMachine"/>.
        /// </summary>
        public abstract void OnEntry();

        /// <summary>
        /// Called when this <see cref="State"/> is in the <see cref="StateMachine"/>.
        /// </summary>
        public abstract void OnUpdate();

        /// <summary>
        /// Called when this <see cref="State"/> leaves the <see cref="StateMachine"/>.
        /// </summary>
        public abstract void OnExit();

        #endregion

    }
}
