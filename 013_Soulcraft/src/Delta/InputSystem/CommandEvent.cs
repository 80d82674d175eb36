using System;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;

namespace Delta.InputSystem
{
	/// <summary>
	/// A list of handlers for one global command, each added by an owner that removes all of its
	/// handlers again at once.
	/// </summary>
	public class CommandEvent
	{
		#region Fields
		private readonly string name;
		private readonly List<KeyValuePair<object, Action<Command>>> handlers;
		#endregion Fields

		#region Constructors
		internal CommandEvent(string setName)
		{
			name = setName;
			handlers = new List<KeyValuePair<object, Action<Command>>>();
		}
		#endregion Constructors

		#region Public Methods
		public void Add(object owner, Action<Command> handler)
		{
			handlers.Add(new KeyValuePair<object, Action<Command>>(owner, handler));
		}

		public void Remove(object owner)
		{
			handlers.RemoveAll(handler => handler.Key == owner);
		}
		#endregion Public Methods

		#region Internal Methods
		/// <summary>
		/// Hands one command to every handler, in the order they were added. A handler may add or
		/// remove handlers meanwhile; that counts from the next command on.
		/// </summary>
		internal void Raise(Point position)
		{
			var command = new Command(name, position);
			foreach (var handler in handlers.ToArray())
			{
				handler.Value(command);
			}
		}
		#endregion Internal Methods
	}
}
