/*
 * Queues tracker events and sends them through HTTP requests. currentEvent holds the event being
 * sent until it succeeds, so a failed event is retried before later ones.
 */
using System.IO;
using System.Collections.Concurrent;
using System.Net;

namespace Delta.Utilities.Tracker
{
	/// <summary>
	/// Queues tracker events and sends them one at a time as GET requests to the configured tracker
	/// URL, or to the address SimpleTracker.TrackerAddressOverride names.
	/// </summary>
	internal class Transport
	{
		Config config;
		ConcurrentQueue<Event> eventQueue;
		Event currentEvent;
		/// <summary>
		/// Counts the queued events plus the one in flight.
		/// </summary>
		public int EventCount {
			get {
				int count = eventQueue.Count;
				if (currentEvent != null)
					count++;
				return count;
			}
		}
		bool commitFailed;

		public Transport(Config config)
		{
			this.config = config;
			currentEvent = null;
			commitFailed = false;
			eventQueue = new ConcurrentQueue<Event>();
		}

		public void AddEvent(Event newEvent)
		{
			eventQueue.Enqueue(newEvent);
		}

		/// <summary>
		/// Returns only once every queued event has been sent; a failed send keeps currentEvent and
		/// retries it immediately.
		/// </summary>
		public void Commit()
		{
			commitFailed = false;
			while (currentEvent != null || eventQueue.Count > 0 || commitFailed) {
				if (currentEvent == null) {
					eventQueue.TryDequeue(out currentEvent);
				}
				if (Send(currentEvent)) {
					currentEvent = null;
					commitFailed = false;
				} else {
					commitFailed = true;
				}
			}
		}

		/// <summary>
		/// Any exception from the request returns false; this includes error statuses, which make
		/// GetResponse throw a WebException. A null event also returns false.
		/// </summary>
		public bool Send(Event eventData)
		{
			bool success = true;
			if (eventData != null) {

				string requestUrl = config.TrackerUrl + eventData.ToPostString();
				if (!string.IsNullOrEmpty(SimpleTracker.TrackerAddressOverride)) {
					requestUrl = SimpleTracker.TrackerAddressOverride.TrimEnd('/') + new System.Uri(requestUrl).PathAndQuery;
				}
				try {
					HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(requestUrl);
					using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) {
					if (response.StatusCode == HttpStatusCode.OK) {
						long ContentLength = response.ContentLength;
						string returnMessage = "";
						if (ContentLength > 0) {
							StreamReader reader = new StreamReader(response.GetResponseStream());
							returnMessage = reader.ReadToEnd();
							success = true;
						}
					}
					}
				} catch {
					success = false;
				}
			} else {
				success = false;
			}
			return success;
		}
	}
}
