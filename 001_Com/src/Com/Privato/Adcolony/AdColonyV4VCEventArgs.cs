/*
 * Holds the reward object passed to a reward callback so it can be raised as the argument of a
 * standard .NET event.
 */
using System;
using Android.Runtime;

namespace Com.Privato.Adcolony
{
	public class AdColonyV4VCEventArgs : System.EventArgs
	{
		private Com.Privato.Adcolony.AdColonyV4VCReward p0;


		public AdColonyV4VCEventArgs (Com.Privato.Adcolony.AdColonyV4VCReward p0)
		{
			this.p0 = p0;
		}
		public Com.Privato.Adcolony.AdColonyV4VCReward P0 {
			get { return p0; }
		}

	}
}
