using System;
using System.Text.RegularExpressions;

// 유니티 플레이어 역할을 하는 콘솔 프로그램: 게임의 시작. 표준 입력에서 한 줄에 명령 하나
// (낱말 첫머리의 #부터는 주석: tap Type#n의 #는 그대로)
public static class Program
{
	public static void Main(string[] args)
	{
		Console.Write(Player.Boot());
		string strLine;
		while (!Player.bEnd && (strLine = Console.ReadLine()) != null)
		{
			string strCommand = Regex.Replace(strLine, @"(^|\s)#.*", "").Trim();
			if (strCommand.Length == 0)
				continue;
			Console.WriteLine("> " + strCommand);
			Console.Write(Player.Do(strCommand));
		}
	}
}
