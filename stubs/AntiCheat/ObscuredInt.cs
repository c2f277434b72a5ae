// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: holds the plain value, serializable as it is.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Unlike the toolkit's type, this stub never reports tampering to a cheat detector.
	/// </summary>
	[Serializable]
	public struct ObscuredInt
	{
		int nValue;

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt { nValue = value };
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.nValue;
		}

		public static ObscuredInt operator ++(ObscuredInt value)
		{
			return value.nValue + 1;
		}

		public static ObscuredInt operator --(ObscuredInt value)
		{
			return value.nValue - 1;
		}

		public int CompareTo(ObscuredInt other)
		{
			return nValue.CompareTo(other.nValue);
		}

		public override string ToString()
		{
			return nValue.ToString();
		}
	}
}
