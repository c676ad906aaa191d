// Stands in for the engine's API: UnityEngine.Assertions (Assert, AssertionException, FloatComparer).
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		readonly string m_UserMessage;
		public AssertionException(string message, string userMessage) : base(message) { m_UserMessage = userMessage; }
		public override string Message { get { return m_UserMessage == null ? base.Message : base.Message + "\n" + m_UserMessage; } }
	}

	/// <summary>
	/// Unity marks these methods Conditional on UNITY_ASSERTIONS, so builds without that symbol
	/// drop the calls and skip evaluating their arguments. These methods carry no such attribute,
	/// so every call runs and logs or throws on failure.
	/// </summary>
	public static class Assert
	{
		public static bool raiseExceptions = false;

		static void Fail(string message, string userMessage)
		{
			if (raiseExceptions) throw new AssertionException(message, userMessage);
			Debug.LogAssertion(userMessage == null ? message : message + "\n" + userMessage);
		}
		public static void IsTrue(bool condition) { IsTrue(condition, null); }
		public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
		public static void IsFalse(bool condition) { IsFalse(condition, null); }
		public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
		public static void AreApproximatelyEqual(float expected, float actual) { AreApproximatelyEqual(expected, actual, null); }
		public static void AreApproximatelyEqual(float expected, float actual, string message) { AreApproximatelyEqual(expected, actual, Comparers.FloatComparer.kEpsilon, message); }
		public static void AreApproximatelyEqual(float expected, float actual, float tolerance) { AreApproximatelyEqual(expected, actual, tolerance, null); }
		public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
		{
			if (!Comparers.FloatComparer.AreEqual(expected, actual, tolerance)) Fail(actual + " was not approximately " + expected, message);
		}
		public static void AreNotApproximatelyEqual(float expected, float actual) { AreNotApproximatelyEqual(expected, actual, null); }
		public static void AreNotApproximatelyEqual(float expected, float actual, string message) { AreNotApproximatelyEqual(expected, actual, Comparers.FloatComparer.kEpsilon, message); }
		public static void AreNotApproximatelyEqual(float expected, float actual, float tolerance) { AreNotApproximatelyEqual(expected, actual, tolerance, null); }
		public static void AreNotApproximatelyEqual(float expected, float actual, float tolerance, string message)
		{
			if (Comparers.FloatComparer.AreEqual(expected, actual, tolerance)) Fail(actual + " was approximately " + expected, message);
		}
		public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
		public static void AreEqual<T>(T expected, T actual, string message) { AreEqual(expected, actual, message, EqualityComparer<T>.Default); }
		public static void AreEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer)
		{
			if (!comparer.Equals(actual, expected)) Fail("Values are not equal. Expected: " + expected + " But was: " + actual, message);
		}
		public static void AreEqual(Object expected, Object actual, string message) { if (actual != expected) Fail("Values are not equal.", message); }
		public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
		public static void AreNotEqual<T>(T expected, T actual, string message) { AreNotEqual(expected, actual, message, EqualityComparer<T>.Default); }
		public static void AreNotEqual<T>(T expected, T actual, string message, IEqualityComparer<T> comparer)
		{
			if (comparer.Equals(actual, expected)) Fail("Values are equal: " + actual, message);
		}
		public static void AreNotEqual(Object expected, Object actual, string message) { if (actual == expected) Fail("Values are equal.", message); }
		public static void IsNull<T>(T value) where T : class { IsNull(value, null); }
		public static void IsNull<T>(T value, string message) where T : class { if (!(value is Object ? (Object)(object)value == null : value == null)) Fail("Value was not Null", message); }
		public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }
		public static void IsNotNull<T>(T value, string message) where T : class { if (value is Object ? (Object)(object)value == null : value == null) Fail("Value was Null", message); }
	}
}

namespace UnityEngine.Assertions.Comparers
{
	public class FloatComparer : IEqualityComparer<float>
	{
		public const float kEpsilon = 1E-05f;
		public static readonly FloatComparer s_ComparerWithDefaultTolerance = new FloatComparer(kEpsilon);
		readonly float m_Error;
		readonly bool m_Relative;
		public FloatComparer() : this(kEpsilon, false) { }
		public FloatComparer(bool relative) : this(kEpsilon, relative) { }
		public FloatComparer(float error) : this(error, false) { }
		public FloatComparer(float error, bool relative) { m_Error = error; m_Relative = relative; }
		public bool Equals(float a, float b) { return m_Relative ? AreEqualRelative(a, b, m_Error) : AreEqual(a, b, m_Error); }
		public int GetHashCode(float obj) { return base.GetHashCode(); }
		public static bool AreEqual(float expected, float actual, float error) { return Math.Abs(actual - expected) <= error; }
		public static bool AreEqualRelative(float expected, float actual, float error)
		{
			if (expected == actual) return true;
			float diff = Math.Abs((actual - expected) / (Math.Abs(expected) > Math.Abs(actual) ? expected : actual));
			return diff <= error;
		}
	}
}
