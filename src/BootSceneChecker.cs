/*
 * Component with an empty Awake; it holds no state.
 */
using UnityEngine;

// Bootシーン遷移を開始したか確認するクラス
public class BootSceneChecker: MonoBehaviour
{
  private void Awake () {
  }
}
