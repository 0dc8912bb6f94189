/*
 * Cycles an Image on the same GameObject through spriteList, advancing one sprite every
 * frameInterval Update calls.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;
using System.Collections.Generic;

//UGUIのアニメーションコンポーネント.
public class UguiAnimationComponent : MonoBehaviour
{
  public int frameInterval = 5;
  [SerializeField] List<Sprite> spriteList = new List<Sprite>();
  private Image image;
  private string baseName;
  private int frameCount;
  private int nowFrame;

  void Start () {
    image = base.gameObject.GetComponent<Image>();
    if (0 < spriteList.Count) {
      // Shows the first sprite at once, since nowFrame starts at 0.
      image.sprite = spriteList[nowFrame];
    }
  }

  void Update () {
    if (spriteList.Count == 0) {
      return;
    }
    frameCount += 1;
    if (frameInterval <= frameCount) {
      frameCount = 0;
      nowFrame += 1;
      // With frameInterval 5 and three sprites, each sprite stays for five frames and nowFrame
      // runs 0, 1, 2, 0.
      nowFrame %= spriteList.Count;
      image.sprite = spriteList[nowFrame];
    }
  }

  //スプライトの配列を外部より設定する
  public void SetSpriteList (List<Sprite> spriteList) {
    this.spriteList = spriteList;
  }
}
