/*
 * Tracks input buttons as a list of BaseData entries. ChangeState records press and release
 * events, and Update moves each entry one step per frame through Pressed, IsPressed, Released and
 * NotPressed; entries that reach NotPressed leave the list. Each step is mirrored into
 * cachedInputStates, indexed by Id, which GetState reads. Queued counts let a press and a release
 * that arrive in the same frame each be seen for one frame. Subclasses must allocate
 * cachedInputStates before any state change.
 */
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;
using System.Collections.Generic;
using Delta.Utilities;
using BralaVan;
using System.Collections.ObjectModel;

namespace Delta.InputSystem.Devices
{
	[Setting(SettingItems.InputModule)]
	public abstract class BaseDevice
	{
		#region Fields
		protected InputState[] cachedInputStates;
		protected List<Data.BaseData> activeButtons;
		/// <summary>
		/// Wraps the same list, so callers see the live entries but cannot change them.
		/// </summary>
		private readonly ReadOnlyCollection<Data.BaseData> readOnlyActiveButtons;
		#endregion Fields

		#region Properties
		public IList<Data.BaseData> ActiveButtons { get { return readOnlyActiveButtons; } }
		public int Id { get; protected internal set; }
		public DeviceType DeviceType { get; protected set; }

		/// <summary>
		/// Filled by AddActivationButton. Because it is a HashSet, adding the same button twice
		/// keeps one entry.
		/// </summary>
		internal HashSet<int> ActivationButtons { get; set; }
		#endregion Properties

		#region Constructors
		/// <summary>
		/// Constructs a new InputDevice.
		/// </summary>
		public BaseDevice()
		{
			activeButtons = new List<Data.BaseData>();
			readOnlyActiveButtons = new ReadOnlyCollection<Data.BaseData>(activeButtons);
			ActivationButtons = new HashSet<int>();
		}
		#endregion Constructors

		#region Methods

		#region Protected Methods
		protected internal virtual void Update()
		{
			// Entries are removed after the loop because the list cannot change while it is being
			// enumerated.
			var removes = new List<Data.BaseData>();
			foreach (var data in activeButtons)
			{
				switch (data.InputState)
				{
					// A fresh press lasts one frame: it becomes IsPressed, or Released at once
					// when a release was queued.
					case InputState.Pressed:
						if (data.ReleasedCount > 0)
						{
							data.ReleasedCount--;
							data.InputState = InputState.Released;
						}
						else
						{
							data.InputState = InputState.IsPressed;
						}
						break;
					case InputState.IsPressed:
						if (data.ReleasedCount > 0)
						{
							data.ReleasedCount--;
							data.InputState = InputState.Released;
						}
						break;
					// Released lasts one frame: a queued press starts a new Pressed, otherwise the
					// entry drops to NotPressed and is removed. For example, a press and release
					// in the same frame leave Pressed with ReleasedCount 1. The next Update gives
					// Released with count 0, and the one after that gives NotPressed.
					case InputState.Released:
						if (data.PressedCount > 0)
						{
							data.PressedCount--;
							data.InputState = InputState.Pressed;
						}
						else
						{
							data.InputState = InputState.NotPressed;
							removes.Add(data);
						}
						break;
				}
				SetCachedState(data);
			}
			foreach (var data in removes)
			{
				activeButtons.Remove(data);
			}
		}
		#endregion Protected Methods

		#region Public Methods
		public virtual InputState GetState(int id)
		{
			// Ids outside the cache, or a cache that was never allocated, read as NotPressed.
			if (cachedInputStates != null && id >= 0 && id < cachedInputStates.Length)
			{
				return cachedInputStates[id];
			}
			return InputState.NotPressed;
		}
		#endregion Public Methods

		#region Internal Methods
		protected virtual void SetCachedState(Data.BaseData data)
		{
			// Id must be a valid index into cachedInputStates; this method does no range check.
			cachedInputStates[data.Id] = data.InputState;
		}

		private void IncreasePressedCount(Data.BaseData data)
		{
			// Allows at most one more queued press than queued releases, so repeated presses with
			// no release between them count once.
			if (data.PressedCount <= data.ReleasedCount)
			{
				data.PressedCount++;
			}
		}

		private void IncreaseReleasedCount(Data.BaseData data)
		{
			if (data.ReleasedCount <= data.PressedCount)
			{
				data.ReleasedCount++;
			}
		}

		/// <summary>
		/// Id and inputstate are used to determine the change and set the right variables.
		/// </summary>
		/// <param name="newData">Data which holds id and inputstate which is the new state.</param>
		protected void ChangeState(Data.BaseData newData)
		{
			Data.BaseData currentData = null;
			// Linear search for an existing entry with the same Id.
			foreach (var data in activeButtons)
			{
				if (data.Id == newData.Id)
				{
					currentData = data;
					break;
				}
			}
			if (currentData != null)
			{
				switch (newData.InputState)
				{
					case InputState.Pressed:
						switch (currentData.InputState)
						{
							case InputState.Pressed:
							case InputState.IsPressed:
								// A repeated press on a held button is ignored, unless transitions
								// are already queued; in that case it is queued as well.
								if (currentData.PressedCount > 0 || currentData.ReleasedCount > 0)
								{
									IncreasePressedCount(currentData);
								}
								break;
							case InputState.Released:
								IncreasePressedCount(currentData);
								break;
							default: Log.Info("Should not happen (currentData): " + currentData.ToString()); break;
						}
						break;
					case InputState.Released:
						switch (currentData.InputState)
						{
							case InputState.Pressed: IncreaseReleasedCount(currentData); break;
							case InputState.IsPressed:
								if (currentData.PressedCount > 0 || currentData.ReleasedCount > 0)
								{
									IncreaseReleasedCount(currentData);
								}
								else
								{
									// A release of a settled held button applies at once, without
									// waiting for Update.
									currentData.InputState = InputState.Released;
								}
								break;
							case InputState.Released:
								if (currentData.PressedCount > 0 || currentData.ReleasedCount > 0)
								{
									IncreaseReleasedCount(currentData);
								}
								break;
							default: Log.Info("Should not happen (currentData): " + currentData.ToString()); break;
						}
						break;
					default: Log.Info("Should not happen (newData): " + newData.ToString()); break;
				}
			}
			else
			{
				// Only a press creates an entry, and the newData object itself is stored and later
				// changed by Update. A release for an untracked id is dropped.
				if (newData.InputState == InputState.Pressed)
				{
					currentData = newData;
					activeButtons.Add(currentData);
				}
			}

			if (currentData != null)
			{
				// The cache is refreshed right away, so GetState reflects the event before the
				// next Update.
				SetCachedState(currentData);
			}
		}

		public void AddActivationButton(int button)
		{
			ActivationButtons.Add(button);
		}
		#endregion Internal Methods

		#endregion Methods

	}
}
