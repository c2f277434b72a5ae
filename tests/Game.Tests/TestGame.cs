using System.IO;
using CALMENO;

// 새 데이터 폴더에서 플레이어를 띄움
public static class TestGame
{
	public static string Boot(bool bNewData = true)
	{
		// With bNewData false the previous folder stays, and what an earlier boot saved is loaded
		// again.
		if (bNewData)
			System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		// 프로그램을 새로 띄운 것처럼 저장되는 판과 옵션을 처음으로: 이어하기는 저장에서만 옴
		GC.current = new CALMENO.SaveData();
		GC.option = new CALMENO.SaveOption();
		return Player.Boot();
	}

	// 새 게임으로 던전에 들어가 첫 튜토리얼을 닫음. 행동 카드 나무는 판마다 무작위라, 앞으로 며칠의 카드를 주어진 종류로 채움
	public static string EnterDefence(params TaskKey[] aryKind)
	{
		Boot();
		string strOut = Do("touch", "wait 3", "tap pageTitle OnCharSelect", "tap pageTitle InitSuccession", "tap pageTitle OnNewGame");
		// y is the day and x a slot in that day. eUnDeploy slots stay as they are, so the tree's
		// shape is kept. Days past aryKind.Length keep their random cards.
		for (int y = 0; y < aryKind.Length; y++)
			for (int x = 0; x < GC.current.eTaskTree.GetLength(0); x++)
				if (GC.current.eTaskTree[x, y] != TaskKey.eUnDeploy)
					GC.current.eTaskTree[x, y] = aryKind[y];
		return strOut + Do("wait 4", "tap pageDefence CloseTutorial");
	}

	// 조건이 설 때까지 (최대 nMax초) 기다림
	public static string WaitFor(System.Func<bool> cond, int nMax = 40)
	{
		string strOut = "";
		// The condition is checked before each wait. After nMax seconds this returns even if it
		// never held, without failing.
		for (int i = 0; i < nMax && !cond(); ++i)
			strOut += Do("wait 1");
		return strOut;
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
