using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// 유니티 플레이어의 몫: 씬과 프리팹을 등록해 첫 씬을 띄우고, 한 줄 명령으로 입력을 넣는다.
// Boot와 Do는 그동안 찍힌 것(명령의 답과 Debug.Log)을 돌려줌
public static class Player
{
	// quit, 또는 게임이 Application.Quit을 불렀음
	public static bool bEnd { get; private set; }

	public static string Boot()
	{
		return Capture(() =>
		{
			Engine.Reset();
			Prefabs.Forget();
			// bEnd is cleared on every Boot, so a quit from an earlier run does not end the new
			// one.
			bEnd = false;
			Scenes.Register();
			// Loads by name, so strFirst must be one of the names Scenes.Register has just given
			// to Engine.
			SceneManager.LoadScene(Scenes.strFirst);
			// 로고가 지나 첫 화면이 터치를 받을 때까지
			Engine.Run(3.5f);
			PrintScreen();
		});
	}

	public static string Do(string strCommand)
	{
		return Capture(() =>
		{
			// An empty or blank command leaves no words, so aryWord[0] throws. Capture turns that,
			// and any missing argument, into an "error:" line.
			string[] aryWord = strCommand.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			switch (aryWord[0])
			{
				case "touch":
					// Press and release go in separate frames so the game sees both the down and
					// the up edge.
					Input.SetMouseButtonDown(0);
					Engine.Frame();
					Input.SetMouseButtonUp(0);
					Engine.Frame();
					break;
				case "key":
					KeyCode eKey;
					if (!Enum.TryParse(aryWord[1], out eKey))
					{
						Console.WriteLine("no KeyCode " + aryWord[1]);
						break;
					}
					Input.SetKeyDown(eKey);
					Engine.Frame();
					break;
				case "tap":
					// Words after the method are rejoined with single spaces into one argument.
					// "tap pageTitle ChangeDiff -1" passes "-1", and no extra words pass null.
					Tap(aryWord[1], aryWord[2], aryWord.Length > 3 ? string.Join(" ", aryWord, 3, aryWord.Length - 3) : null);
					break;
				case "set":
					Set(aryWord[1], aryWord[2], aryWord[3]);
					break;
				case "wait":
					// Invariant culture, so "0.5" parses the same whatever the machine locale.
					Engine.Run(float.Parse(aryWord[1], CultureInfo.InvariantCulture));
					break;
				case "screen":
					PrintScreen();
					break;
				case "quit":
					bEnd = true;
					break;
				default:
					Console.WriteLine("no command " + aryWord[0]);
					break;
			}
			// This is OR-ed in, so once bEnd is set it stays true until the next Boot.
			bEnd |= Engine.bQuit;
		});
	}

	/// <summary>
	/// Everything written to Console during action is returned as text. An exception from action
	/// becomes an "error:" line instead of escaping, and Console.Out is restored either way.
	/// </summary>
	static string Capture(Action action)
	{
		TextWriter twOut = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try
		{
			action();
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		finally
		{
			Console.SetOut(twOut);
		}
		return sw.ToString();
	}

	// 인스펙터에 이어 둔 버튼처럼: Type#n 번째 활성 컴포넌트의 Method를 인자 하나(int, float, bool, string, 또는 Type#n의 컴포넌트)로 부름
	static void Tap(string strTarget, string strMethod, string strArg)
	{
		Component comp = Find(strTarget);
		if (comp == null)
		{
			Console.WriteLine("no active " + strTarget);
			return;
		}

		// 이어 둔 버튼이 꺼졌거나 막혔으면, 또는 대상이 막힌 버튼이나 CanvasGroup 아래에 있으면 눌리지 않음
		string strButton;
		// The key with the argument is tried first, e.g. "pageTitle.ChangeDiff -1" →
		// goDiffSelectLeft. With no argument that key ends in a space and never matches.
		if (!Scenes.dictWired.TryGetValue(comp.GetType().Name + "." + strMethod + " " + strArg, out strButton))
			Scenes.dictWired.TryGetValue(comp.GetType().Name + "." + strMethod, out strButton);
		// The mapped field may hold a GameObject or a Component. A name with no public field makes
		// GetField return null, and the tap ends in an error line.
		object button = strButton == null ? null : comp.GetType().GetField(strButton).GetValue(comp);
		if (!Pressable(comp.transform) || (button != null && !Pressable(button is GameObject ? ((GameObject)button).transform : ((Component)button).transform)))
		{
			Console.WriteLine(strTarget + " " + strMethod + ": " + (strButton ?? strTarget) + " can't be pressed");
			return;
		}

		// Searches from the most derived type upward, so a method declared on the component's own
		// class wins over a base one. Only the first overload whose parameters take the argument
		// is called.
		for (Type t = comp.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
			{
				object[] aryArg = mi.Name == strMethod ? Args(mi, strArg) : null;
				if (aryArg == null)
					continue;
				try
				{
					// An exception thrown inside the game method is printed with its stack trace
					// and still counts as the tap.
					mi.Invoke(comp, aryArg);
				}
				catch (TargetInvocationException e)
				{
					Exception inner = e.InnerException;
					Console.WriteLine("Exception: " + inner.GetType().FullName + ": " + inner.Message + "\n" + inner.StackTrace);
				}
				return;
			}
		}
		Console.WriteLine("no " + strMethod + (strArg == null ? "()" : "(" + strArg + ")") + " on " + strTarget);
	}

	// 켜져 있고, 제 Selectable이 꺼 두지 않았고, 제 것과 위의 Selectable, CanvasGroup이 모두 누름을 받음
	static bool Pressable(Transform trTarget)
	{
		Selectable selSelf = trTarget.GetComponent<Selectable>();
		// activeInHierarchy also covers inactive parents. enabled is checked only on the target's
		// own Selectable, while interactable is checked on every level.
		if (!trTarget.gameObject.activeInHierarchy || (selSelf != null && !selSelf.enabled))
			return false;
		for (Transform tr = trTarget; tr != null; tr = tr.parent)
		{
			Selectable sel = tr.GetComponent<Selectable>();
			CanvasGroup cg = tr.GetComponent<CanvasGroup>();
			if ((sel != null && !sel.interactable) || (cg != null && (!cg.interactable || !cg.blocksRaycasts)))
				return false;
		}
		return true;
	}

	// 토글을 누르거나 슬라이더를 옮긴 손처럼: Type#n 번째 활성 컴포넌트의 필드에 든 Toggle의 isOn, Slider의 value를 바꿈
	// (인스펙터에서 그 값 바뀜에 이어 둔 처리는 이어서 tap으로)
	static void Set(string strTarget, string strField, string strValue)
	{
		Component comp = Find(strTarget);
		FieldInfo fi = comp == null ? null : comp.GetType().GetField(strField);
		object control = fi == null ? null : fi.GetValue(comp);
		if (control is Toggle)
			((Toggle)control).isOn = bool.Parse(strValue);
		else if (control is Slider)
			((Slider)control).value = float.Parse(strValue, CultureInfo.InvariantCulture);
		else
			Console.WriteLine("no Toggle or Slider " + strField + " on " + strTarget);
	}

	// Type#n 번째 활성 컴포넌트, 없으면 null
	static Component Find(string strTarget)
	{
		string[] aryTarget = strTarget.Split('#');
		// No "#n" means the first match. "Text#2" is the third active component whose type or a
		// base type is named Text, counted in Roots order.
		int nIndex = aryTarget.Length > 1 ? int.Parse(aryTarget[1]) : 0;
		Component comp = null;
		foreach (GameObject go in Engine.Roots())
		{
			foreach (Component c in go.transform.GetComponentsInChildren<Component>(false))
			{
				for (Type t = c.GetType(); t != null && comp == null; t = t.BaseType)
				{
					if (t.Name == aryTarget[0] && nIndex-- == 0)
						comp = c;
				}
			}
		}
		return comp;
	}

	// 첫 매개변수에 인자 (컴포넌트 매개변수면 Type#n의 그 컴포넌트), 나머지는 기본값. 맞지 않으면 null
	static object[] Args(MethodInfo mi, string strArg)
	{
		ParameterInfo[] aryParam = mi.GetParameters();
		// An argument given to a method without parameters is no match.
		if (strArg != null && aryParam.Length == 0)
			return null;
		object[] aryArg = new object[aryParam.Length];
		for (int i = 0; i < aryParam.Length; ++i)
		{
			Type type = aryParam[i].ParameterType;
			int n;
			float f;
			bool b;
			// Every parameter that gets no argument must be optional, or the overload is skipped.
			if (i > 0 || strArg == null)
			{
				if (!aryParam[i].IsOptional)
					return null;
				aryArg[i] = aryParam[i].DefaultValue;
			}
			else if (type == typeof(string))
				aryArg[i] = strArg;
			else if (type == typeof(int) && int.TryParse(strArg, out n))
				aryArg[i] = n;
			else if (type == typeof(float) && float.TryParse(strArg, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
				aryArg[i] = f;
			else if (type == typeof(bool) && bool.TryParse(strArg, out b))
				aryArg[i] = b;
			else if (typeof(Component).IsAssignableFrom(type) && type.IsInstanceOfType(Find(strArg)))
				aryArg[i] = Find(strArg);
			else
				return null;
		}
		return aryArg;
	}

	// 맨 위 페이지와, 켜진 Text와 Slider, Toggle마다 오브젝트 경로와 글 (빈 글은 빼고, 줄바꿈은 \n으로)
	static void PrintScreen()
	{
		UIPage page = UIMgr.focused;
		Console.WriteLine(page == null ? "no focused page" : "page: " + page.GetType().Name + " (" + page.name + ")");
		foreach (GameObject go in Engine.Roots())
		{
			foreach (Component comp in go.transform.GetComponentsInChildren<Component>(false))
			{
				// 슬라이더는 그 값, 토글은 켜짐
				string strText = comp is Text ? ((Text)comp).text : comp is Slider ? ((Slider)comp).value.ToString(CultureInfo.InvariantCulture)
					: comp is Toggle ? ((Toggle)comp).isOn.ToString() : "";
				// 꺼 둔 Text(enabled = false)는 보이지 않음
				if (strText.Length == 0 || (comp is Text && !((Text)comp).enabled))
					continue;
				string strPath = comp.name;
				for (Transform tr = comp.transform.parent; tr != null; tr = tr.parent)
					strPath = tr.name + "/" + strPath;
				// Newlines are escaped so each component stays on one output line.
				Console.WriteLine(strPath + ": " + strText.Replace("\n", "\\n"));
			}
		}
	}
}
