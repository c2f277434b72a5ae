// Stand-in for Unity's player loop: the host that builds scenes, runs frames, sends messages and steps coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal const float fFrameTime = 1f / 30f;

		internal static List<GameObject> listRoot = new List<GameObject>();
		internal static int nFrame;
		static Dictionary<string, Action> dictScene = new Dictionary<string, Action>();
		static List<Object> listDestroy = new List<Object>();
		static List<Coroutine> listCoroutine = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> dictMessage = new Dictionary<(Type, string), MethodInfo>();
		static Dictionary<Type, List<FieldInfo>> dictFields = new Dictionary<Type, List<FieldInfo>>();

		public static bool bQuit { get; internal set; }

		public static void RegisterScene(string strName, Action build)
		{
			dictScene[strName] = build;
		}

		public static GameObject CreatePrefab(string strName)
		{
			GameObject go = new GameObject(strName);
			listRoot.Remove(go);
			go.bPrefab = true;
			return go;
		}

		public static List<GameObject> Roots()
		{
			return new List<GameObject>(listRoot);
		}

		/// <summary>
		/// Runs whole frames of fixed length rather than real time. Run(1f) gives ceil(1 / (1/30) -
		/// 0.001) = 30 frames; the small subtraction keeps float error from adding a 31st.
		/// </summary>
		public static void Run(float fSeconds)
		{
			int nCount = (int)Math.Ceiling(fSeconds / fFrameTime - 0.001f);
			for (int i = 0; i < nCount; ++i)
				Frame();
		}

		public static void Frame()
		{
			++nFrame;
			Input.BeginFrame();
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in listRoot.ToArray())
				go.CollectInChildren(list, false);
			foreach (MonoBehaviour mb in list)
			{
				if (IsRunning(mb) && !mb.bStarted)
				{
					mb.bStarted = true;
					IEnumerator routine = Send(mb, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
			}
			foreach (MonoBehaviour mb in list)
			{
				if (IsRunning(mb) && mb.bStarted)
					Send(mb, "Update");
			}
			foreach (Coroutine co in listCoroutine.ToArray())
				Advance(co);
			foreach (MonoBehaviour mb in list)
			{
				if (IsRunning(mb) && mb.bStarted)
					Send(mb, "LateUpdate");
			}
			while (listDestroy.Count > 0)
			{
				Object[] arr = listDestroy.ToArray();
				listDestroy.Clear();
				foreach (Object obj in arr)
					DestroyNow(obj);
			}
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (GameObject go in listRoot.ToArray())
				DestroyNow(go);
			listRoot.Clear();
			listDestroy.Clear();
			listCoroutine.Clear();
			dictScene.Clear();
			nFrame = 0;
			bQuit = false;
			Time.timeScale = 1f;
			Input.BeginFrame();
			Input.EndFrame();
			Camera.camMain = null;
			PlayerPrefs.Load();
		}

		/// <summary>
		/// Unlike Unity, where a scene load takes effect on the next frame, roots not kept by
		/// bDontDestroy are destroyed here and the new scene is built inside this call. A name
		/// never registered throws KeyNotFoundException rather than logging an error.
		/// </summary>
		internal static void LoadScene(string strName)
		{
			foreach (GameObject go in listRoot.ToArray())
			{
				if (!go.bDontDestroy)
					DestroyNow(go);
			}
			dictScene[strName]();
		}

		static bool IsRunning(MonoBehaviour mb)
		{
			return !mb.bDestroyed && mb.enabled && mb.gameObject.bLive;
		}

		internal static object Send(MonoBehaviour mb, string strMethod)
		{
			Type type = mb.GetType();
			MethodInfo mi;
			if (!dictMessage.TryGetValue((type, strMethod), out mi))
			{
				for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					mi = t.GetMethod(strMethod, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				dictMessage[(type, strMethod)] = mi;
			}
			if (mi == null)
				return null;
			try
			{
				return mi.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		static void LogException(Exception e)
		{
			Debug.Log("Exception: " + e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		// Awake 후 (켜져 있으면) OnEnable
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.bAwoken)
			{
				mb.bAwoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.bDestroyed && mb.gameObject.bLive)
				Send(mb, "OnEnable");
		}

		internal static void OnLiveChanged(GameObject go, bool bBefore)
		{
			bool bAfter = go.bLive;
			if (bAfter && !bBefore)
				Activate(go);
			else if (bBefore && !bAfter)
				Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component comp in go.listComponent.ToArray())
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && !mb.bDestroyed && go.bLive)
					Wake(mb);
			}
			foreach (Transform tr in go.rtTransform.listChild.ToArray())
			{
				if (tr.gameObject.bLive)
					Activate(tr.gameObject);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component comp in go.listComponent.ToArray())
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb == null || mb.bDestroyed)
					continue;
				StopAll(mb);
				if (mb.bAwoken && mb.enabled)
					Send(mb, "OnDisable");
			}
			foreach (Transform tr in go.rtTransform.listChild.ToArray())
			{
				if (tr.gameObject.activeSelf)
					Deactivate(tr.gameObject);
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null)
				listDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.bDestroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.bLive)
					Deactivate(go);
				Transform trParent = go.rtTransform.trParent;
				if (trParent == null)
					listRoot.Remove(go);
				else
					trParent.listChild.Remove(go.rtTransform);
				DestroyTree(go);
				return;
			}
			Component comp = (Component)obj;
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null)
			{
				StopAll(mb);
				if (mb.bAwoken && mb.enabled && comp.gameObject.bLive)
					Send(mb, "OnDisable");
				if (mb.bAwoken)
					Send(mb, "OnDestroy");
			}
			comp.gameObject.listComponent.Remove(comp);
			comp.bDestroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform tr in go.rtTransform.listChild.ToArray())
				DestroyTree(tr.gameObject);
			foreach (Component comp in go.listComponent.ToArray())
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					StopAll(mb);
					if (mb.bAwoken)
						Send(mb, "OnDestroy");
				}
				comp.bDestroyed = true;
			}
			go.bDestroyed = true;
		}

		// 코루틴
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb.gameObject.bLive)
			{
				Debug.Log("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.mbOwner = mb;
			co.stackRoutine.Push(routine);
			mb.listCoroutine.Add(co);
			listCoroutine.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			co.bDone = true;
			co.mbOwner.listCoroutine.Remove(co);
			listCoroutine.Remove(co);
		}

		static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine co in mb.listCoroutine.ToArray())
				StopCoroutine(co);
		}

		static void Step(Coroutine co)
		{
			while (true)
			{
				IEnumerator routine = co.stackRoutine.Peek();
				bool bNext;
				try
				{
					bNext = routine.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					StopCoroutine(co);
					return;
				}
				if (co.bDone)
					return;
				if (!bNext)
				{
					co.stackRoutine.Pop();
					if (co.stackRoutine.Count == 0)
					{
						StopCoroutine(co);
						return;
					}
					continue;
				}
				object oCurrent = routine.Current;
				if (oCurrent is IEnumerator)
				{
					co.stackRoutine.Push((IEnumerator)oCurrent);
					continue;
				}
				co.oWait = oCurrent;
				co.nFrameYield = nFrame;
				if (oCurrent is WaitForSeconds)
					co.fWait = ((WaitForSeconds)oCurrent).fSeconds;
				return;
			}
		}

		/// <summary>
		/// Any yielded object other than WaitForSeconds, Coroutine or AsyncOperation, null
		/// included, resumes on the next frame's pass after Update. Unity would resume a
		/// WaitForEndOfFrame at the end of the same frame.
		/// </summary>
		static void Advance(Coroutine co)
		{
			if (co.bDone || co.nFrameYield == nFrame)
				return;
			if (co.oWait is WaitForSeconds)
			{
				co.fWait -= Time.deltaTime;
				if (co.fWait > 0.0001f)
					return;
			}
			else if (co.oWait is Coroutine)
			{
				if (!((Coroutine)co.oWait).bDone)
					return;
			}
			else if (co.oWait is AsyncOperation)
			{
				if (!((AsyncOperation)co.oWait).isDone)
					return;
			}
			Step(co);
		}

		// Instantiate: 계층을 복제하고 계층 안을 가리키는 참조를 복제본으로 바꾼다
		internal static Object Clone(Object original)
		{
			GameObject goSrc = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<object, object> dictMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> listSrc = new List<GameObject>();
			GameObject goClone = CloneTree(goSrc, null, dictMap, listSrc);
			goClone.name = goSrc.name + "(Clone)";
			List<Component> listNew = new List<Component>();
			foreach (GameObject go in listSrc)
			{
				GameObject goNew = (GameObject)dictMap[go];
				foreach (Component comp in go.listComponent)
				{
					if (comp is Transform || comp.bDestroyed)
						continue;
					Component compNew = comp.CloneRaw();
					goNew.listComponent.Add(compNew);
					dictMap[comp] = compNew;
					listNew.Add(compNew);
				}
			}
			foreach (Component comp in listNew)
			{
				foreach (FieldInfo fi in AllFields(comp.GetType()))
				{
					if (fi.FieldType.IsValueType || fi.FieldType == typeof(string))
						continue;
					object value = fi.GetValue(comp);
					if (value != null)
						fi.SetValue(comp, Remap(value, dictMap));
				}
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					mb.bAwoken = false;
					mb.bStarted = false;
					mb.listCoroutine = new List<Coroutine>();
				}
			}
			if (goClone.bLive)
				Activate(goClone);
			return (Object)dictMap[original];
		}

		static GameObject CloneTree(GameObject goSrc, Transform trParent, Dictionary<object, object> dictMap, List<GameObject> listSrc)
		{
			GameObject goNew = new GameObject(goSrc.name);
			goNew.bActiveSelf = goSrc.bActiveSelf;
			goNew.rtTransform.CopyValues(goSrc.rtTransform);
			if (trParent != null)
			{
				listRoot.Remove(goNew);
				goNew.rtTransform.trParent = trParent;
				trParent.listChild.Add(goNew.rtTransform);
			}
			dictMap[goSrc] = goNew;
			dictMap[goSrc.rtTransform] = goNew.rtTransform;
			listSrc.Add(goSrc);
			foreach (Transform tr in goSrc.rtTransform.listChild)
				CloneTree(tr.gameObject, goNew.rtTransform, dictMap, listSrc);
			return goNew;
		}

		static object Remap(object value, Dictionary<object, object> dictMap)
		{
			object mapped;
			if (value is Object)
				return dictMap.TryGetValue(value, out mapped) ? mapped : value;
			if (value is Coroutine)
				return null;
			Type type = value.GetType();
			if (value is Array)
			{
				Array arr = (Array)((Array)value).Clone();
				if (!type.GetElementType().IsValueType)
				{
					for (int i = 0; i < arr.Length; ++i)
					{
						if (arr.GetValue(i) != null)
							arr.SetValue(Remap(arr.GetValue(i), dictMap), i);
					}
				}
				return arr;
			}
			if (!type.IsGenericType)
				return value;
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(item == null ? null : Remap(item, dictMap));
				return list;
			}
			if (value is IDictionary)
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in (IDictionary)value)
					dict[Remap(entry.Key, dictMap)] = entry.Value == null ? null : Remap(entry.Value, dictMap);
				return dict;
			}
			return value;
		}

		static List<FieldInfo> AllFields(Type type)
		{
			List<FieldInfo> list;
			if (dictFields.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
			dictFields[type] = list;
			return list;
		}

		// 인스펙터 참조: 비어 있는 유니티 타입 필드에 그 이름의 자식 오브젝트를 붙인다
		internal static void FillFields(Component comp)
		{
			Assembly asmEngine = typeof(Component).Assembly;
			foreach (FieldInfo fi in AllFields(comp.GetType()))
			{
				Type type = fi.FieldType;
				if (fi.DeclaringType.Assembly == asmEngine || type.Assembly != asmEngine)
					continue;
				if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
					continue;
				if (!fi.IsPublic && !fi.IsDefined(typeof(SerializeField), false))
					continue;
				if (fi.IsDefined(typeof(NonSerializedAttribute), false) || fi.IsDefined(typeof(HideInInspector), false) || fi.GetValue(comp) != null)
					continue;
				GameObject goChild = new GameObject(fi.Name);
				goChild.transform.SetParent(comp.transform, false);
				if (type == typeof(GameObject))
					fi.SetValue(comp, goChild);
				else if (typeof(Transform).IsAssignableFrom(type))
					fi.SetValue(comp, goChild.transform);
				else
					fi.SetValue(comp, goChild.AddComponent(type));
			}
		}
	}
}
