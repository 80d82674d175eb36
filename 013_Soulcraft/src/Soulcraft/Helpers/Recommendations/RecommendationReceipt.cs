/*
 * Holds a bundle of rewards as secure values: gold, souls and five essence amounts. Add and Remove
 * change one amount per reward type and do nothing while the receipt is locked. Both constructors
 * copy each incoming value into a new SecureLong. Clone rebuilds a receipt through Add and applies
 * the lock state last, so a locked source still copies its amounts. Essence slots are indexed by
 * EssenceType value minus one.
 */
using Delta.Graphics;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.UI;

namespace Soulcraft.Helpers.Recommendations
{
	public class RecommendationReceipt
	{
		public SecureLong Gold
		{
			get;
			private set;
		}

		public SecureLong Souls
		{
			get;
			private set;
		}

		public SecureLong[] Essences
		{
			get;
			private set;
		}

		public bool IsLocked
		{
			get;
			private set;
		}

		public RecommendationReceipt () : this ((SecureLong)0, (SecureLong)0, null)
		{
		}

		public RecommendationReceipt (SecureLong gold, SecureLong souls, SecureLong[] essences)
		{
			this.Gold = new SecureLong (gold.GetValue ());
			this.Souls = new SecureLong (souls.GetValue ());
			// The array has exactly five slots whatever was passed; a shorter or null input leaves
			// the remaining slots unset by this loop.
			this.Essences = new SecureLong[5];
			if (essences != null) {
				for (int i = 0; i < essences.Length; i++) {
					this.Essences [i] = new SecureLong (essences [i].GetValue ());
				}
			}
			IsLocked = false;
		}

		public RecommendationReceipt Clone ()
		{
			RecommendationReceipt r = new RecommendationReceipt ();
			r.Add (RewardType.Gold, this.Gold);
			r.Add (RewardType.Soul, this.Souls);
			for (int i = 0; i < this.Essences.Length; i++) {
				// Slot index i is passed as EssenceType value i + 1, which Add turns back into
				// index i; slot 0 becomes EssenceType value 1.
				r.Add (RewardType.Essences, this.Essences [i], (EssenceType)i + 1);
			}
			// The lock is set only after all Add calls, because Add refuses changes on a locked
			// receipt.
			r.SetLockState (IsLocked);
			return r;
		}

		public bool IsEmpty ()
		{
			bool success = false;
			bool containsEssences = false;
			int i;
			for (i = 0; i < this.Essences.Length; i++) {
				if (this.Essences [i].GetValue () > 0) {
					containsEssences = true;
					break;
				}
			}
			// Only positive essence amounts count as content; gold and souls must equal zero.
			success = this.Gold == 0 && this.Souls == 0 && !containsEssences;
			return success;
		}

		public bool Remove (RewardType resourceType, SecureLong amount)
		{
			// Without an essence type, Light is used, which only matters for the Essences case.
			return Remove (resourceType, amount, EssenceType.Light);
		}

		/// <summary>
		/// Succeeds only when unlocked and the amount does not exceed the balance; for example, 30
		/// from 100 gold leaves 70 and returns true, while 150 returns false and changes nothing.
		/// Xp and unknown types return false.
		/// </summary>
		public bool Remove (RewardType resourceType, SecureLong amount, EssenceType essenceType = EssenceType.Light)
		{
			bool success = false;
			if (!IsLocked) {
				int i;
				switch (resourceType) {
				case RewardType.Xp:
					break;

				case RewardType.Gold:
					if (amount <= this.Gold) {
						this.Gold -= amount;
						success = true;
					}
					break;

				case RewardType.Soul:
					if (amount <= this.Souls) {
						this.Souls -= amount;
						success = true;
					}
					break;

				case RewardType.Essences:
					// EssenceType value minus one gives the slot, matching the mapping in Clone.
					i = (int)essenceType - 1;
					if (amount <= this.Essences [i]) {
						this.Essences [i] -= amount;
						success = true;
					}
					break;

				default:
					break;
				}
			}
			return success;
		}

		public bool Add (RewardType resourceType, SecureLong amount)
		{
			return Add (resourceType, amount, EssenceType.Light);
		}

		/// <summary>
		/// Unlike Remove, the amount is not checked; Gold, Soul and Essences succeed whenever the
		/// receipt is unlocked, while Xp and other types return false.
		/// </summary>
		public bool Add (RewardType resourceType, SecureLong amount, EssenceType essenceType = EssenceType.Light)
		{
			bool success = false;
			if (!IsLocked) {
				int i;
				switch (resourceType) {
				case RewardType.Xp:
					break;

				case RewardType.Gold:
					Gold += amount;
					success = true;
					break;

				case RewardType.Soul:
					Souls += amount;
					success = true;
					break;

				case RewardType.Essences:
					i = (int)essenceType - 1;
					this.Essences [i] += amount;
					success = true;
					break;

				default:
					break;
				}
			}
			return success;
		}

		public void SetLockState (bool lockState)
		{
			this.IsLocked = lockState;
		}
	}
}
