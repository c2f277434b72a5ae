// Stand-in for Unity's UnityEngine.UI and EventSystems: graphics, text, selectables and layouts that keep the values the game sets.
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	[Serializable]
	public class RectOffset
	{
		public int bottom;
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>(); }
		}

		// 페이드 없이 곧바로 목표 알파
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;

		// 글자 수와 글자 크기로 어림한 크기
		public float preferredWidth
		{
			get
			{
				int nMax = 0;
				foreach (string strLine in text.Split('\n'))
					nMax = Math.Max(nMax, strLine.Length);
				return nMax * fontSize * 0.6f;
			}
		}

		public float preferredHeight
		{
			get { return text.Split('\n').Length * fontSize * 1.2f; }
		}
	}

	public abstract class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		Image imgTarget;

		// 인스펙터에서 이어 둔 대상 그래픽: 기본은 같은 오브젝트의 Image
		public Image image
		{
			get { return imgTarget != null ? imgTarget : GetComponent<Image>(); }
			set { imgTarget = value; }
		}
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float value;
	}

	public class ScrollRect : MonoBehaviour
	{
		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition = 1f;
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 spacing;
	}

	public class GraphicRaycaster : MonoBehaviour
	{
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Empty body, so no layout is computed, while Unity recalculates the sizes and positions
		/// under layoutRoot at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; } = new EventSystem();

		public bool IsPointerOverGameObject(int pointerId)
		{
			// Fixed at false for every pointer, while Unity reports whether the pointer is over a
			// UI object.
			return false;
		}
	}
}
