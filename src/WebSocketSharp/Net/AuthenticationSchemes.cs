using System;

namespace WebSocketSharp.Net {
	/// <summary>
	/// Specifies the scheme for authentication.
	/// </summary>
	[Flags]
	public enum AuthenticationSchemes {
		/// <summary>
		/// Indicates that no authentication is allowed.
		/// </summary>
		None = 0,

		/// <summary>
		/// Indicates digest authentication.
		/// </summary>
		Digest = 1,

		/// <summary>
		/// Indicates basic authentication.
		/// </summary>
		Basic = 1 << 3,

		/// <summary>
		/// Indicates anonymous authentication.
		/// </summary>
		Anonymous = 1 << 15
	}
}
