/*
 * Builds two scenes by hand and times UIMgr.ChangeScene. Partway through the fade-out the overlay
 * is partly opaque and page A still exists. After the load, page B is UIMgr.single. After the
 * fade-in the changer is destroyed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Game")]
public class SceneChangeTests
{
	[Fact]
	public void ChangeSceneFadesOutLoadsTheNewSceneAndFadesIn()
	{
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		GameObject prefab = Engine.CreatePrefab("PopupSceneChanger");
		prefab.AddComponent<PopupSceneChanger>();
		UIMgr pageB = null;
		Engine.RegisterScene("A", () =>
		{
			GameObject goRes = new GameObject("ResourceMgr");
			// The object stays inactive until listEtcPrefab holds the prefab. ResourceMgr's Awake
			// therefore runs with the list already filled.
			goRes.SetActive(false);
			goRes.AddComponent<ResourceMgr>().listEtcPrefab.Add(prefab);
			goRes.SetActive(true);
			Object.DontDestroyOnLoad(goRes);
			new GameObject("pageA").AddComponent<UIMgr>();
		});
		Engine.RegisterScene("B", () => pageB = new GameObject("pageB").AddComponent<UIMgr>());
		SceneManager.LoadScene("A");
		Engine.Frame();
		GameObject pageA = UIMgr.single.gameObject;

		UIMgr.ChangeScene("B", 1f, 1f, Color.black);
		Engine.Run(0.5f);
		PopupSceneChanger changer = (PopupSceneChanger)UIMgr.focused;
		Assert.InRange(changer.imgScreen.color.a, 0.3f, 0.7f);
		Assert.True(pageA != null);

		Engine.Run(1f);
		Assert.True(pageA == null);
		Assert.Same(pageB, UIMgr.single);
		Engine.Run(2f);
		Assert.True(changer == null);

		// 열린 페이지가 없을 때 맨 위를 닫아도 바탕 페이지는 남음
		UIMgr.RemoveTop();
		Engine.Frame();
		Assert.True(pageB != null);
		Assert.Same(pageB, UIMgr.focused);
	}
}
