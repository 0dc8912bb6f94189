/*
 * Generic base that finds one instance of T on first access through I, and clears it when that
 * instance is destroyed.
 */
using UnityEngine;

//シーンに1つだけ存在させるための制御クラス.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T I {
		get {
			if (instance == null) {
				instance = (T) FindObjectOfType(typeof(T));
				if (instance == null) {
					Debug.LogError(typeof(T) + " is nothing");
				}
			}
			return instance;
		}
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	protected virtual void Awake() {
		CheckInstance();
	}

	protected bool CheckInstance() {
		if (this == I) {
			return true;
		}
		// A duplicate destroys only this component, not its GameObject.
		Destroy(this);
		return false;
	}

	public static bool IsValid() {
		return (instance != null);
	}
}
