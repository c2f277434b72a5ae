using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// 유니티 인스펙터가 씬과 프리팹에 저장해 두던 값 가운데 엔진이 채우지 않는 것:
// 게임 클래스 참조, 리스트와 배열 (코드의 인덱스가 닿는 만큼), 이름 붙은 빈 그림
public static class Inspector
{
	// 항목 수: 여기에 없으면 컴포넌트와 그림의 리스트는 1 (풀의 원본), 그 밖은 0
	static Dictionary<string, int> dictCount = new Dictionary<string, int>
	{
		{ "listGradeStar", 5 },     // 등급 0~4의 별
		{ "frames", 5 },            // DicItem frames[4]
		{ "btList", 5 },            // 도감 탭 (DicKinds)
		{ "ImagelanguageList", 5 }, // 언어 0~4
		{ "listMana", 10 },
		{ "listPower", 5 },
		{ "listBattleText", 1 },    // 코드가 빈 리스트로 두지만 씬이 원본 하나를 넣어 둠
		{ "listMonster", 0 },       // Room: 실행 중에 채움
		{ "listHero", 0 },
		{ "listCategoryImg", 2 },   // 마석 상점 탭: 마석, 금단
		{ "listDetailCateImg", 3 }, // 꾸러미 상세 탭: 능력, 기능, 해금
	};

	static Assembly asmEngine = typeof(Component).Assembly;
	static MethodInfo miGetComponent = typeof(Component).GetMethod("GetComponent", Type.EmptyTypes);

	public static Component Add(GameObject go, Type type)
	{
		Component comp = go.AddComponent(type);
		Fill(comp, 0);
		return comp;
	}

	public static void Fill(Component comp, int nDepth)
	{
		// rtTransform은 제 RectTransform
		FieldInfo fiSelf = comp.GetType().GetField("rtTransform");
		if (fiSelf != null && fiSelf.FieldType == typeof(RectTransform))
		{
			UnityEngine.Object.Destroy(((Component)fiSelf.GetValue(comp)).gameObject);
			fiSelf.SetValue(comp, comp.transform);
		}

		for (Type t = comp.GetType(); t.Assembly != asmEngine; t = t.BaseType)
		{
			foreach (FieldInfo fi in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if ((!fi.IsPublic && !fi.IsDefined(typeof(SerializeField), false)) || fi.IsNotSerialized || fi.IsInitOnly)
					continue;
				object value = fi.GetValue(comp);
				Type type = fi.FieldType;
				bool bHide = fi.IsDefined(typeof(HideInInspector), false);
				Type typeItem = type.IsArray ? type.GetElementType()
					: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;

				if (typeItem != null)
				{
					int nCount;
					if (dictCount.TryGetValue(fi.Name, out nCount))
					{
						if (value != null && ((IList)value).Count > 0)
							continue;
					}
					else if (value != null)
						continue;
					else
						nCount = !bHide && (IsArt(typeItem) || typeof(Component).IsAssignableFrom(typeItem)) ? 1 : 0;

					Array aryItem = Array.CreateInstance(typeItem, nCount);
					for (int i = 0; i < nCount; ++i)
						aryItem.SetValue(Item(typeItem, comp, fi.Name + i, nDepth), i);
					if (type.IsArray)
						value = aryItem;
					else
					{
						IList list = (IList)(value ?? Activator.CreateInstance(type));
						foreach (object item in aryItem)
							list.Add(item);
						value = list;
					}
					fi.SetValue(comp, value);
				}
				else if (value != null)
					continue;
				else if (type == typeof(string))
					fi.SetValue(comp, string.Empty);
				else if (IsArt(type))
					fi.SetValue(comp, Art(type, fi.Name));
				else if (type.Assembly != asmEngine && typeof(Component).IsAssignableFrom(type) && !bHide && nDepth < 4
					&& t != typeof(Unit) && t != typeof(Room) && t != typeof(Area))
				{
					// 페이지는 자기를 품은 페이지를 가리킴 (없으면 비워 둠), 그 밖은 자식 오브젝트
					if (typeof(UIPage).IsAssignableFrom(type))
					{
						for (Transform tr = comp.transform.parent; tr != null && value == null; tr = tr.parent)
							value = miGetComponent.MakeGenericMethod(type).Invoke(tr, null);
						fi.SetValue(comp, value);
					}
					else
						fi.SetValue(comp, Child(comp, fi.Name, type, true, nDepth + 1));
				}
			}
		}
	}

	static object Item(Type type, Component comp, string strName, int nDepth)
	{
		if (IsArt(type))
			return Art(type, strName);
		if (type == typeof(GameObject))
			return Child(comp, strName, null, true, nDepth);
		// 게임 클래스 항목은 풀의 원본: 꺼 둔 채로 둠
		return Child(comp, strName, type, type.Assembly == asmEngine, nDepth + 1);
	}

	static object Child(Component comp, string strName, Type type, bool bActive, int nDepth)
	{
		GameObject go = new GameObject(strName);
		go.transform.SetParent(comp.transform, false);
		go.SetActive(bActive);
		if (type == null)
			return go;
		// 버튼과 토글은 같은 오브젝트의 Image를 그림으로 씀
		if (typeof(Selectable).IsAssignableFrom(type))
			go.AddComponent<Image>();
		Component compNew = go.AddComponent(type);
		if (type.Assembly != asmEngine)
			Fill(compNew, nDepth);
		return compNew;
	}

	static bool IsArt(Type type)
	{
		return type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Font) || type == typeof(RuntimeAnimatorController) || type == typeof(Texture2D);
	}

	public static UnityEngine.Object Art(Type type, string strName)
	{
		UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance(type);
		art.name = strName;
		return art;
	}
}
