using System;
using System.Text;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Server Data
///////////////////////////////////////////////////////////////////////////////////////////////////

namespace skCollisionDetectors
{
	/// <summary>
	/// The reversible encoding of the values sent to and from the gateway: the UTF-8 bytes in
	/// URL-safe base64 without padding, so only A-Z, a-z, 0-9, '-' and '_' appear and
	/// DeProcess(Process(x)) == x. Example: "abc" gives "YWJj" and "?>" gives "Pz4". It uses no
	/// engine types, so the gateway stand-in shares it.
	/// </summary>
	public static class ServerData
	{
		/// <summary>
		/// Null is taken as the empty string.
		/// </summary>
		public static string Process(string inText)
		{
			if (string.IsNullOrEmpty(inText))
			{
				return string.Empty;
			}

			string base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(inText));
			return base64.TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>
		/// Text that Process cannot have made throws a FormatException.
		/// </summary>
		public static string DeProcess(string inText)
		{
			if (string.IsNullOrEmpty(inText))
			{
				return string.Empty;
			}

			string base64 = inText.Replace('-', '+').Replace('_', '/');
			base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
			return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
		}
	}
}
