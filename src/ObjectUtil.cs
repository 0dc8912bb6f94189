/*
 * Instantiates prefabs, either loaded from Resources or passed in, under a parent and returns a
 * chosen component. Also destroys the GameObjects behind MonoBehaviours held in lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//オブジェクト操作用ユーティリティクラス
public class ObjectUtil : MonoBehaviour
{
  //ファイルパスからオブジェクト生成を行う
  public static T CreateObjectFromPath<T> (string path, Transform parentTransform) {
    GameObject prefab = Resources.Load<GameObject>(path);
    return CreateObjectFromPrefab<T>(prefab, parentTransform);
  }

  //プレハブからオブジェクト生成を行う
  public static T CreateObjectFromPrefab<T> (GameObject prefab, Transform parentTransform) {
    GameObject obj = CreateObject(prefab, parentTransform, prefab.transform.position);
    return obj.GetComponent<T>();
  }

  //オブジェクト生成を行う
  public static GameObject CreateObject (GameObject prefab, Transform parentTransform, Vector2 position) {
    GameObject obj = GameObject.Instantiate(prefab, position, prefab.transform.rotation);
    // With worldPositionStays false, the instantiated position becomes the local position under
    // the parent; the Vector2 parameter drops z, so it ends up 0.
    obj.transform.SetParent(parentTransform, false);
    return obj;
  }


  //配列内のオブジェクトをすべて開放する
  public static void DestroyAllObjectFromArray<T> (List<T> objArray) where T : MonoBehaviour {
    foreach (T t in objArray) {
      GameObject.Destroy(t.gameObject);
    }
    // Unity defers the actual destruction, but the list is emptied at once.
    objArray.Clear();
  }

  //配列内のオブジェクトを条件によって開放する
  public static void DestroyObjectFromArray<T> (List<T> objArray, Func<T, bool> judgeFunc) where T : MonoBehaviour {
    foreach (T t in objArray) {
      if (judgeFunc(t)) {
        // Returning right after Remove ends the loop before the changed list is enumerated again,
        // so only the first matching element is removed.
        objArray.Remove(t);
        GameObject.Destroy(t.gameObject);
        return;
      }
    }
  }
}
