/*
 * A serializable pairing of an integer status with one JsonReceipt.
 */
using System;

namespace Soulcraft.Billing.IOS
{
	[Serializable]
	public class JsonResponse
	{
		public int status;
		public JsonReceipt receipt;
	}
}
