/*
 * Base classes for single shared instances: Singleton builds one through Create using T's public
 * parameterless constructor, and does nothing once one exists.
 */
using System;
using UnityEngine;

public class Singleton<T> where T : class {

	public static T Instance{
		get;
		private set;
	}

	public static void Create()
	{
		if(Instance == null)
		{
			Instance = Activator.CreateInstance<T>();
		}
	}
}

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	public static T Instance {
		get;
		private set;
	}
	
	protected virtual void Awake() {
		// Instance is overwritten by each Awake and nulled by any OnDestroy, so subclasses that
		// override these must call base.
		Instance = this as T;
	}
	
	protected virtual void OnDestroy() {
		Instance = null;
	}
}
