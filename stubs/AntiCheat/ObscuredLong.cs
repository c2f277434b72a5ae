// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredLong: holds the plain value, serializable as it is.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredLong
	{
		long nValue;

		public static implicit operator ObscuredLong(long value)
		{
			return new ObscuredLong { nValue = value };
		}

		public static implicit operator long(ObscuredLong value)
		{
			return value.nValue;
		}

		public static ObscuredLong operator ++(ObscuredLong value)
		{
			return value.nValue + 1;
		}

		public override string ToString()
		{
			return nValue.ToString();
		}
	}
}
