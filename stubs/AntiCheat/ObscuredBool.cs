// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool: holds the plain value, serializable as it is.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredBool
	{
		bool bValue;

		public static implicit operator ObscuredBool(bool value)
		{
			return new ObscuredBool { bValue = value };
		}

		public static implicit operator bool(ObscuredBool value)
		{
			return value.bValue;
		}

		public override string ToString()
		{
			return bValue.ToString();
		}
	}
}
