// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredDouble: holds the plain value, serializable as it is.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredDouble
	{
		double dValue;

		public static implicit operator ObscuredDouble(double value)
		{
			return new ObscuredDouble { dValue = value };
		}

		public static implicit operator double(ObscuredDouble value)
		{
			return value.dValue;
		}
	}
}
