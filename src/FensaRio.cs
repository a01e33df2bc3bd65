///////////////////////////////////////////////////////////////////////////////////////////////////
/// Network Types
///////////////////////////////////////////////////////////////////////////////////////////////////

namespace FensaRio
{
	/// <summary>
	/// A request's answer: the reply's JSON object and its "b" string on success, or null and an
	/// empty string on failure.
	/// </summary>
	public delegate void delegateNetworkData(object data, string binary);

	/// <summary>
	/// Bits of a flags value, as MobileConnect.QueryMobileFlags tests them. No reply sends flags
	/// yet, so no bit is named.
	/// </summary>
	public enum MobileGameFlags
	{
	}
}
