// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the parts of a GameObject, their enabled flag and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject goOwner;

		public GameObject gameObject
		{
			get { return goOwner; }
		}

		public Transform transform
		{
			// Always a RectTransform here, unlike Unity, where most objects have a plain
			// Transform.
			get { return goOwner.rtTransform; }
		}

		public override string name
		{
			get { return goOwner.name; }
			set { goOwner.name = value; }
		}

		public T GetComponent<T>()
		{
			return goOwner.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			goOwner.CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		internal Component CloneRaw()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		bool bEnabled = true;

		public bool enabled
		{
			get { return bEnabled; }
			set
			{
				if (value == bEnabled)
					return;
				bEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.bAwoken && !bDestroyed && goOwner.bLive)
					Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bAwoken;
		internal bool bStarted;
		internal List<Coroutine> listCoroutine = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				Engine.StopCoroutine(routine);
		}
	}
}
