// Stand-in for Unity's UnityEngine.GameObject: a named node with components and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> listComponent = new List<Component>();
		internal RectTransform rtTransform;
		internal bool bActiveSelf = true;
		internal bool bPrefab;
		internal bool bDontDestroy;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			rtTransform = new RectTransform();
			rtTransform.goOwner = this;
			listComponent.Add(rtTransform);
			Engine.listRoot.Add(this);
		}

		public Transform transform
		{
			get { return rtTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return bActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return bActiveSelf && (rtTransform.trParent == null || rtTransform.trParent.goOwner.activeInHierarchy); }
		}

		// 씬에 있고 계층에서 활성인가 (메시지를 받는 상태)
		internal bool bLive
		{
			get
			{
				if (bDestroyed || !activeInHierarchy)
					return false;
				Transform tr = rtTransform;
				while (tr.trParent != null)
					tr = tr.trParent;
				return !tr.goOwner.bPrefab;
			}
		}

		public void SetActive(bool value)
		{
			if (value == bActiveSelf)
				return;
			bool bBefore = bLive;
			bActiveSelf = value;
			Engine.OnLiveChanged(this, bBefore);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent attr in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(attr.m_Type0) == null)
					AddComponent(attr.m_Type0);
			}
			// Unlike Unity, the new component's empty inspector references are filled with new
			// child objects by Engine.FillFields before Awake runs.
			Component comp = (Component)Activator.CreateInstance(type);
			comp.goOwner = this;
			listComponent.Add(comp);
			Engine.FillFields(comp);
			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null && bLive)
				Engine.Wake(mb);
			return comp;
		}

		public T GetComponent<T>()
		{
			foreach (Component comp in listComponent)
			{
				if (comp is T && !comp.bDestroyed)
					return (T)(object)comp;
			}
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component comp in listComponent)
			{
				if (type.IsInstanceOfType(comp) && !comp.bDestroyed)
					return comp;
			}
			return null;
		}

		internal void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component comp in listComponent)
			{
				if (comp is T && !comp.bDestroyed)
					list.Add((T)(object)comp);
			}
			foreach (Transform tr in rtTransform.listChild)
				tr.goOwner.CollectInChildren(list, includeInactive);
		}
	}
}
