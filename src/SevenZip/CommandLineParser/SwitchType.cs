using System;

namespace SevenZip.CommandLineParser
{
	/// <summary>
	/// The type of command-line switch argument.
	/// </summary>
	public enum SwitchType
	{
		/// <summary>
		/// Simple switch type.
		/// </summary>
		Simple = 0,

		/// <summary>
		/// Switch type with '-' symbol at the end.
		/// </summary>
		PostMinus,

		/// <summary>
		/// String switch type.
		/// </summary>
		LimitedPostString,

		/// <summary>
		/// String switch type with unrestricted length.
		/// </summary>
		UnLimitedPostString,

		/// <summary>
		/// Char switch type.
		/// </summary>
		PostChar
	}
}
