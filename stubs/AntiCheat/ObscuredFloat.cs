// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat: holds the plain value, serializable as it is.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredFloat
	{
		float fValue;

		public static implicit operator ObscuredFloat(float value)
		{
			return new ObscuredFloat { fValue = value };
		}

		public static implicit operator float(ObscuredFloat value)
		{
			return value.fValue;
		}

		public string ToString(string strFormat)
		{
			return fValue.ToString(strFormat);
		}

		public override string ToString()
		{
			return fValue.ToString();
		}
	}
}
