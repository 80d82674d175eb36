namespace Delta.Utilities.Tracker
{
	/// <summary>
	/// An event a tracker takes: it writes itself as the query string appended to the tracker url.
	/// </summary>
	public interface IEvent
	{
		string ToPostString();
	}
}
