// Stand-in for Unity's built-in components (colliders, renderers, audio, animator, camera, canvas, text mesh): they keep the values the game sets.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class BoxCollider2D : Behaviour
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		/// <summary>
		/// Plays nothing, unlike Unity. The Animator setters below also ignore their arguments.
		/// </summary>
		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		public void SetBool(string name, bool value)
		{
		}

		public void SetFloat(string name, float value)
		{
		}

		public void SetTrigger(string name)
		{
		}
	}

	public class Camera : Behaviour
	{
		internal static Camera camMain;

		public float orthographicSize = 5f;

		// 씬의 카메라가 없으면 씬 밖의 카메라 하나
		public static Camera main
		{
			// Unlike Unity, which returns null when no camera is tagged MainCamera, this creates
			// one outside the scene on first use.
			get
			{
				if (camMain == null)
					camMain = Engine.CreatePrefab("Main Camera").AddComponent<Camera>();
				return camMain;
			}
		}
	}

	public class Canvas : Behaviour
	{
		public int sortingLayerID;
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class CanvasRenderer : Component
	{
		internal float fAlpha = 1f;

		public void SetAlpha(float alpha)
		{
			fAlpha = alpha;
		}
	}

	public static class RectTransformUtility
	{
		// 월드 원점이 화면 가운데
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return new Vector2(worldPoint.x + Screen.width * 0.5f, worldPoint.y);
		}
	}
}
