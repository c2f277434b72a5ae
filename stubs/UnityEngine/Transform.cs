// Stand-in for Unity's Transform and RectTransform: the parent/child hierarchy with plain positions (no rotation or scale in world positions).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform trParent;
		internal List<Transform> listChild = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = new Quaternion(0f, 0f, 0f, 1f);
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// World position is the plain sum of local positions up the chain, while Unity also
			// applies each parent's rotation and scale.
			get { return trParent == null ? localPosition : trParent.position + localPosition; }
			set { localPosition = trParent == null ? value : value - trParent.position; }
		}

		public Transform parent
		{
			get { return trParent; }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			bool bBefore = goOwner.bLive;
			Vector3 vWorld = position;
			if (trParent == null)
				Engine.listRoot.Remove(goOwner);
			else
				trParent.listChild.Remove(this);
			trParent = p;
			if (p == null)
				Engine.listRoot.Add(goOwner);
			else
				p.listChild.Add(this);
			if (worldPositionStays)
				position = vWorld;
			Engine.OnLiveChanged(goOwner, bBefore);
		}

		public Transform Find(string n)
		{
			Transform tr = this;
			foreach (string strPart in n.Split('/'))
			{
				Transform trFound = null;
				foreach (Transform trChild in tr.listChild)
				{
					if (trChild.name == strPart)
					{
						trFound = trChild;
						break;
					}
				}
				if (trFound == null)
					return null;
				tr = trFound;
			}
			return tr;
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal,
			Vertical
		}

		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin;
		public Vector2 offsetMax;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			// Read straight from localPosition here, while Unity measures it from the anchor
			// reference point, so the two values can differ there.
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal)
				sizeDelta.x = size;
			else
				sizeDelta.y = size;
		}

		internal void CopyValues(RectTransform rt)
		{
			localPosition = rt.localPosition;
			localRotation = rt.localRotation;
			localScale = rt.localScale;
			anchorMin = rt.anchorMin;
			anchorMax = rt.anchorMax;
			offsetMin = rt.offsetMin;
			offsetMax = rt.offsetMax;
			pivot = rt.pivot;
			sizeDelta = rt.sizeDelta;
		}
	}
}
