// Stand-in for Unity's UnityEngine.Object: names, the destroyed-equals-null comparison, Instantiate, Destroy and DontDestroyOnLoad.
namespace UnityEngine
{
	public class Object
	{
		internal bool bDestroyed;
		string strName;

		public virtual string name
		{
			get { return strName; }
			set { strName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool bNullA = (object)a == null || a.bDestroyed;
			bool bNullB = (object)b == null || b.bDestroyed;
			if (bNullA || bNullB)
				return bNullA && bNullB;
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : (GameObject)target;
			// A child object is silently left as it is here, while Unity also leaves it alone but
			// logs a warning that only root objects are kept.
			if (go.transform.parent == null)
				go.bDontDestroy = true;
		}
	}

	public class ScriptableObject : Object
	{
	}

	// Art: blank placeholders with a name.
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Font : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Texture2D : Object
	{
	}
}
