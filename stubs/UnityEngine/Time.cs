// Stand-in for Unity's Time, Input, coroutine yield types and SceneManager: frames of 1/30 s and input set by the host for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime
		{
			get { return Engine.fFrameTime * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return Engine.fFrameTime; }
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public int fingerId;
	}

	public static class Input
	{
		static List<KeyCode> listKeyNext = new List<KeyCode>();
		static List<int> listDownNext = new List<int>();
		static List<int> listUpNext = new List<int>();
		static List<KeyCode> listKey = new List<KeyCode>();
		static List<int> listDown = new List<int>();
		static List<int> listUp = new List<int>();
		// 손가락 터치는 넣지 않음: 플레이어의 touch는 마우스 버튼
		static List<Touch> listTouch = new List<Touch>();

		public static void SetKeyDown(KeyCode key)
		{
			listKeyNext.Add(key);
		}

		public static void SetMouseButtonDown(int button)
		{
			listDownNext.Add(button);
		}

		public static void SetMouseButtonUp(int button)
		{
			listUpNext.Add(button);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return listKey.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return listDown.Contains(button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return listUp.Contains(button);
		}

		public static int touchCount
		{
			get { return listTouch.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return listTouch[index];
		}

		internal static void BeginFrame()
		{
			Swap(ref listKey, ref listKeyNext);
			Swap(ref listDown, ref listDownNext);
			Swap(ref listUp, ref listUpNext);
		}

		internal static void EndFrame()
		{
			listKey.Clear();
			listDown.Clear();
			listUp.Clear();
		}

		static void Swap<T>(ref List<T> listNow, ref List<T> listNext)
		{
			List<T> list = listNow;
			listNow = listNext;
			listNext = list;
			listNext.Clear();
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour mbOwner;
		internal Stack<System.Collections.IEnumerator> stackRoutine = new Stack<System.Collections.IEnumerator>();
		internal object oWait;
		internal float fWait;
		internal int nFrameYield;
		internal bool bDone;
	}

	public class WaitForSeconds
	{
		internal float fSeconds;

		public WaitForSeconds(float seconds)
		{
			fSeconds = seconds;
		}
	}

	public class AsyncOperation
	{
		public bool isDone
		{
			// Always true, because the scene is loaded before LoadSceneAsync returns; in Unity
			// isDone stays false until the asynchronous load finishes.
			get { return true; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Engine.LoadScene(sceneName);
			return new AsyncOperation();
		}
	}
}
