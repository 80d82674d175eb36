/*
 * Exception types for tracker configuration errors and general tracker errors, marked
 * serializable.
 */
using System;
using System.Runtime.Serialization;

namespace Delta.Utilities.Tracker.Exception
{
	/// <summary>
	/// The message and inner-exception constructors pass their arguments to System.Exception.
	/// </summary>
	[Serializable()]
	public class ConfigurationException : System.Exception
	{
		public ConfigurationException() : base() { }
		public ConfigurationException(string message) : base(message) { }
		public ConfigurationException(string message, System.Exception innerException) : base(message, innerException) { }
		protected ConfigurationException(SerializationInfo info, StreamingContext context) { }
	}

	/// <summary>
	/// Same constructor set as ConfigurationException.
	/// </summary>
	[Serializable()]
	public class TrackerException : System.Exception
	{
        public TrackerException() : base() { }
		public TrackerException(string message) : base(message) { }
		public TrackerException(string message, System.Exception innerException) : base(message, innerException) { }
		protected TrackerException(SerializationInfo info, StreamingContext context) { }
	}
}
