/*
 * Keeps its GameObject alive across scene loads from Awake on.
 */
using UnityEngine;

// シーン遷移しても破壊しないオブジェクト用クラス
public class UnDestroyObject:MonoBehaviour
{
  private void Awake () {
    DontDestroyOnLoad(this);
  }
}
