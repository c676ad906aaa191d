/*
 * Stand-in for the anti-cheat toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes):
 * each keeps its value xor-ed with a key of its own, converts implicitly to and from the plain
 * type, and compares, counts and formats like it.
 */
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class ObscuredKey
	{
		static int s_seed = Environment.TickCount;

		public static int Next()
		{
			return System.Threading.Interlocked.Increment(ref s_seed) * 0x2545F491;
		}
	}

	/// <summary>
	/// The toolkit's obscured types also keep a fake plain copy, which its cheating detector
	/// compares on each read. The structs in this stub keep only a key and the xor-ed value, so
	/// reads never report tampering.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable, IComparable<ObscuredInt>
	{
		private int m_key;
		private int m_hidden;

		public ObscuredInt(int value)
		{
			m_key = ObscuredKey.Next();
			m_hidden = value ^ m_key;
		}

		public int GetDecrypted() { return m_hidden ^ m_key; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
		public static ObscuredInt operator ++(ObscuredInt value) { return new ObscuredInt(value.GetDecrypted() + 1); }
		public static ObscuredInt operator --(ObscuredInt value) { return new ObscuredInt(value.GetDecrypted() - 1); }
		public static bool operator ==(ObscuredInt a, ObscuredInt b) { return a.GetDecrypted() == b.GetDecrypted(); }
		public static bool operator !=(ObscuredInt a, ObscuredInt b) { return a.GetDecrypted() != b.GetDecrypted(); }

		public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredInt o ? Equals(o) : obj is int i && i == GetDecrypted(); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredInt other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable, IComparable<ObscuredFloat>
	{
		private int m_key;
		private int m_hidden;

		public ObscuredFloat(float value)
		{
			m_key = ObscuredKey.Next();
			m_hidden = BitConverter.SingleToInt32Bits(value) ^ m_key;
		}

		public float GetDecrypted() { return BitConverter.Int32BitsToSingle(m_hidden ^ m_key); }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }
		public static ObscuredFloat operator ++(ObscuredFloat value) { return new ObscuredFloat(value.GetDecrypted() + 1); }
		public static ObscuredFloat operator --(ObscuredFloat value) { return new ObscuredFloat(value.GetDecrypted() - 1); }
		public static bool operator ==(ObscuredFloat a, ObscuredFloat b) { return a.GetDecrypted() == b.GetDecrypted(); }
		public static bool operator !=(ObscuredFloat a, ObscuredFloat b) { return a.GetDecrypted() != b.GetDecrypted(); }

		public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o ? Equals(o) : obj is float f && f.Equals(GetDecrypted()); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredFloat other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredDouble : IEquatable<ObscuredDouble>, IFormattable, IComparable<ObscuredDouble>
	{
		private long m_key;
		private long m_hidden;

		public ObscuredDouble(double value)
		{
			m_key = ObscuredKey.Next();
			m_hidden = BitConverter.DoubleToInt64Bits(value) ^ m_key;
		}

		public double GetDecrypted() { return BitConverter.Int64BitsToDouble(m_hidden ^ m_key); }

		public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
		public static implicit operator double(ObscuredDouble value) { return value.GetDecrypted(); }
		public static ObscuredDouble operator ++(ObscuredDouble value) { return new ObscuredDouble(value.GetDecrypted() + 1); }
		public static ObscuredDouble operator --(ObscuredDouble value) { return new ObscuredDouble(value.GetDecrypted() - 1); }
		public static bool operator ==(ObscuredDouble a, ObscuredDouble b) { return a.GetDecrypted() == b.GetDecrypted(); }
		public static bool operator !=(ObscuredDouble a, ObscuredDouble b) { return a.GetDecrypted() != b.GetDecrypted(); }

		public bool Equals(ObscuredDouble other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredDouble o ? Equals(o) : obj is double d && d.Equals(GetDecrypted()); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredDouble other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return GetDecrypted().ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		private int m_key;
		private int m_hidden;

		public ObscuredBool(bool value)
		{
			m_key = ObscuredKey.Next();
			m_hidden = (value ? 1 : 0) ^ m_key;
		}

		public bool GetDecrypted() { return (m_hidden ^ m_key) != 0; }

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }
		public static bool operator ==(ObscuredBool a, ObscuredBool b) { return a.GetDecrypted() == b.GetDecrypted(); }
		public static bool operator !=(ObscuredBool a, ObscuredBool b) { return a.GetDecrypted() != b.GetDecrypted(); }

		public bool Equals(ObscuredBool other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredBool o ? Equals(o) : obj is bool b && b == GetDecrypted(); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		private readonly char m_key;
		private readonly char[] m_hidden;

		public ObscuredString(string value)
		{
			m_key = (char)(ObscuredKey.Next() & 0xFFFF);
			m_hidden = value.ToCharArray();
			for (int i = 0; i < m_hidden.Length; i++)
				m_hidden[i] ^= m_key;
		}

		public string GetDecrypted()
		{
			char[] plain = new char[m_hidden.Length];
			for (int i = 0; i < plain.Length; i++)
				plain[i] = (char)(m_hidden[i] ^ m_key);
			return new string(plain);
		}

		public static implicit operator ObscuredString(string value) { return ReferenceEquals(value, null) ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return ReferenceEquals(value, null) ? null : value.GetDecrypted(); }
		public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

		public bool Equals(ObscuredString other) { return this == other; }
		public override bool Equals(object obj) { return obj is ObscuredString o ? Equals(o) : obj is string s && s == GetDecrypted(); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted(); }
	}
}
