// Stand-in for MoreMountains.Tools' Singleton and PersistentSingleton: Instance finds the one object or makes it (with the
// engine stand-in's placeholders and wiring); a PersistentSingleton survives scene loads.
using UnityEngine;

namespace MoreMountains.Tools
{
	public class Singleton<T> : MonoBehaviour where T : Component
	{
		protected static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = (T)Wiring.FindAny(typeof(T));
					if (_instance == null) _instance = (T)Wiring.MakeSingleton(typeof(T), false);
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			_instance = this as T;
		}
	}

	public class PersistentSingleton<T> : MonoBehaviour where T : Component
	{
		protected static T _instance;

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = (T)Wiring.FindAny(typeof(T));
					if (_instance == null) _instance = (T)Wiring.MakeSingleton(typeof(T), true);
				}
				return _instance;
			}
		}

		/// <summary>The first one is kept across scene loads; a later one destroys itself.</summary>
		protected virtual void Awake()
		{
			if (_instance == null)
			{
				_instance = this as T;
				DontDestroyOnLoad(transform.gameObject);
			}
			else if (this != _instance)
			{
				Destroy(gameObject);
			}
		}
	}
}
