using System;

namespace android_activate
{
	/// <summary>
	/// What the device keeps between runs: whether it is validated, the code sent to it, where
	/// the code went, and when a catalogue was last requested.
	/// </summary>
	public class storage
	{
		public bool validated;
		public DateTime catalogRequest;
		public string code;
		public string email;
		public string phone;
	}
}
