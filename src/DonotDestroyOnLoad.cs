/*
 * The first instance survives scene loads and spawns a persistent copy of the assigned prefab;
 * later duplicates destroy themselves.
 */
using UnityEngine;
public class DonotDestroyOnLoad : MonoBehaviour {
	void Awake () {
		if (null == instance) {
            instance = this;
			DontDestroyOnLoad(gameObject);
			GameObject go = Instantiate (donotDestroyOnLoadGameObject);
			DontDestroyOnLoad (go);
		}else if (instance != this) {
			Destroy (gameObject);
		}
	}

    public static DonotDestroyOnLoad instance;
	public GameObject donotDestroyOnLoadGameObject;
}
