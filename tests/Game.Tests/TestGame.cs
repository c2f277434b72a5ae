using System.IO;

// 새 데이터 폴더에서 플레이어를 띄움
public static class TestGame
{
	public static string Boot(bool bNewData = true)
	{
		if (bNewData)
			System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		// 프로그램을 새로 띄운 것처럼 저장되는 판과 옵션을 처음으로: 이어하기는 저장에서만 옴
		GC.current = new CALMENO.SaveData();
		GC.option = new CALMENO.SaveOption();
		return Player.Boot();
	}

	// 명령 여러 줄을 차례로
	public static string Do(params string[] aryCommand)
	{
		string strOut = "";
		foreach (string strCommand in aryCommand)
			strOut += Player.Do(strCommand);
		return strOut;
	}
}
