/*
 * Order states with explicit values 0 to 2; Paid is the zero default.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public enum OrderStatus
{
	/// <summary>
	/// The paid.
	/// </summary>
	Paid = 0,
	Fetched = 1,
	/// <summary>
	/// The paid while fetch http error.
	/// </summary>
	FetchHttpError = 2
}
