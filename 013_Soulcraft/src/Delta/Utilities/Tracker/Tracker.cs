/*
 * Keeps one process-wide tracker that queues events into a Transport and has a background thread
 * call Commit on it about once a second. Create validates the Config once and builds the single
 * instance, and later calls hand back that same instance. TrackEvent fills events from the stored
 * Config and current time. Dispose only raises a flag that ends the commit loop.
 */
using System.Threading;
using Delta.Utilities.Helpers;
using Delta.Utilities.Tracker.Exception;

namespace Delta.Utilities.Tracker
{
	public class Tracker
    {
        /// <summary>
        /// The single instance shared by Create and Instance; it stays null until Create succeeds
        /// and is never reset, not even by Dispose.
        /// </summary>
        private static Tracker tracker = null;
        private Config config = null;
        private Transport transport = null;
        private bool shutdown = false;
       
        public static Tracker Create(Config config)
        {
            // Once an instance exists, the config argument is ignored and is not validated, even
            // if it differs.
            if (tracker != null)			
                return tracker;			
            // Zero in UserId, Version or Platform means not set; a fresh Config has all three at
            // zero, so each one must be assigned before this call.
            if (config.UserId == 0)
                throw new ConfigurationException("Unique customer identifier is not configured.");			
            if (config.Version == 0)
                throw new ConfigurationException("Version number is not configured.");			
            if (config.Platform == 0)
                throw new ConfigurationException("Platform is not configured.");

            tracker = new Tracker(config);
            return tracker;
        }

        public static Tracker Instance
        {
            get { return tracker; }
        }

        public Config Config
        {
            get { return config; }
        }

        public bool Working
        {
            // True while the transport still reports queued events; it reads Transport.EventCount
            // on every call.
            get { return transport.EventCount > 0; }
        }

        private Tracker(Config config)
        {
            this.config = config;
            transport = new Transport(config);

            // The loop checks shutdown only once per pass, so after Dispose one more Commit can
            // still run before the thread ends.
            Thread thread = new Thread(() =>
            {
                while (!shutdown)
                {
                    transport.Commit();
                    Thread.Sleep(1000); // eine Sekunde
                }
            });
            thread.Name = "Tracker";
            // A background thread does not keep the process alive, so unsent events may be left in
            // the queue when the app exits.
            thread.IsBackground = true;
            thread.Start();
        }
       
        public void Dispose()
        {
            shutdown = true;
        }
        public void TrackEvent(int eventType, int playerlevel, int amount, int param1, int param2 = 0, string param3 = "")
        {
            // The event is stamped with the current time, and an empty CustomIp keeps the ip pair
            // out of the posted string.
            var e = new Event(config.UserId, TimeHelper.TotalMilliseconds, config.Version, config.Platform, eventType, playerlevel, amount, param1, param2, param3, "");
            transport.AddEvent(e);
        }

        /// <summary>
        /// A null event is ignored. With updateTimestamp set, the event's own time is replaced by
        /// now, so its td restarts from the moment it is queued.
        /// </summary>
        public void TrackEvent(Event newEvent, bool updateTimestamp)
        {
            if (newEvent != null)
            {
                if (updateTimestamp)
                {
                    newEvent.TimeStamp = TimeHelper.TotalMilliseconds;
                }
                transport.AddEvent(newEvent);
            }
        }
    }
}
