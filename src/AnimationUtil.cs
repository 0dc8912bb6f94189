using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// アニメーションユーティリティ
/// </summary>
public class AnimationUtil
{
	/// <summary>
	/// 指定したループ時間のアニメーション終了のタイミングを取得する
	/// </summary>
	/// <returns>The linear loop animation rate.</returns>
	/// <param name="time">現在の時間</param>
	/// <param name="duration">再生時間</param>
	/// <param name="isPingPong">ピンポン再生がどうか</param>
	public static float GetLinearLoopAnimationRate (float time, float duration, bool isPingPong)
	{
		// Time wrapped into one cycle; the time argument may keep growing.
		float equalizedTime = time % duration;//一周の経過時間
		if (isPingPong) {
			float maxPhaseTime = duration / 2f;//折り返すまでの時間
			// Ping-pong rises 0 to 1 over the first half and falls back to 0; e.g. duration 2 at
			// time 1.5 gives 0.5.
			return equalizedTime <= maxPhaseTime ? equalizedTime / maxPhaseTime : (duration - equalizedTime) / maxPhaseTime;
		} else {
			return equalizedTime / duration;
		}
	}

	/// <summary>
	/// クリック時のアニメーション
	/// </summary>
	/// <param name="targetGameObj">Target game object.</param>
	/// <param name="isReverse">Is reverse.</param>
	/// <param name="notifyGameObj">Notify game object.</param>
	/// <param name="onCompleteName">On complete name.</param>
	public static void StartClickAnimation (GameObject targetGameObj, bool isReverse = false, GameObject notifyGameObj = null, string onCompleteName = null)
	{
		// A negative X keeps a mirrored object mirrored while it grows to 120%.
		float scale = 1.2f;
		float scaleX = (isReverse) ? -scale : scale;
		ExecuteClickScaleAnimation (targetGameObj, scaleX, scale, notifyGameObj, onCompleteName);
	}

	public static void StartBigClickAnimation (GameObject targetGameObj, bool isReverse = false, GameObject notifyGameObj = null, string onCompleteName = null)
	{
		float scale = 1.5f;
		float scaleX = (isReverse) ? -scale : scale;
		ExecuteClickScaleAnimation (targetGameObj, scaleX, scale, notifyGameObj, onCompleteName);
	}

	public static void StartClickBackAnimation (GameObject targetGameObj, bool isReverse = false, GameObject notifyGameObj = null, string onCompleteName = null)
	{
		// Scale 1 restores the normal size after a click animation.
		float scale = 1f;
		float scaleX = (isReverse) ? -scale : scale;
		ExecuteClickScaleAnimation (targetGameObj, scaleX, scale, notifyGameObj, onCompleteName);
	}

	public static void ExecuteClickScaleAnimation (GameObject targetGameObj, float scaleX, float scaleY, GameObject notifyGameObj = null, string onCompleteName = null)
	{
		//サイズを元の大きさから指定の大きさにする
		Hashtable param = new Hashtable ();
		param ["x"] = scaleX;
		param ["y"] = scaleY;
		// Each tap scale change takes 0.1 s.
		param ["time"] = 0.1f;
		param ["easetype"] = iTween.EaseType.linear;
		// The completion callback is wired only when both a target and a method name are given.
		if (notifyGameObj != null && !string.IsNullOrEmpty (onCompleteName)) {
			param ["oncomplete"] = onCompleteName;
			param ["oncompletetarget"] = notifyGameObj;
		}
		iTween.ScaleTo (targetGameObj, param);
	}

	/// <summary>
	/// クリック時のアニメーション
	/// </summary>
	/// <param name="targetGameObj">Target game object.</param>
	/// <param name="position">Position.</param>
	/// <param name="moveX">Move x.</param>
	/// <param name="moveY">Move y.</param>
	/// <param name="notifyGameObj">Notify game object.</param>
	/// <param name="onCompleteName">On complete name.</param>
	public static void StartClickMoveAnimation (GameObject targetGameObj, Vector2 position, float moveX, float moveY, GameObject notifyGameObj = null, string onCompleteName = null)
	{
		ExecuteClickMoveBackAnimation (targetGameObj, position.x + moveX, position.y + moveY, notifyGameObj, onCompleteName);
	}

	/// <summary>
	/// クリック時と戻るアニメーション
	/// </summary>
	/// <param name="targetGameObj">Target game object.</param>
	/// <param name="position">Position.</param>
	/// <param name="moveX">Move x.</param>
	/// <param name="moveY">Move y.</param>
	/// <param name="notifyGameObj">Notify game object.</param>
	/// <param name="onCompleteName">On complete name.</param>
	public static void StartClickMoveBackAnimation (GameObject targetGameObj, Vector2 position, float moveX, float moveY, GameObject notifyGameObj = null, string onCompleteName = null)
	{
		// Subtracts the offset, undoing a move made with the same values by
		// StartClickMoveAnimation.
		ExecuteClickMoveBackAnimation (targetGameObj, position.x - moveX, position.y - moveY, notifyGameObj, onCompleteName);
	}

	public static void ExecuteClickMoveBackAnimation (GameObject targetGameObj, float posX, float posY, GameObject notifyGameObj = null, string onCompleteName = null)
	{
		//オブジェクトを移動する
		Hashtable param = new Hashtable ();
		param ["x"] = posX;
		param ["y"] = posY;
		// Moves in local space so the target's parent offset is not lost.
		param ["islocal"] = true;
		param ["time"] = 0.1f;
		param ["easetype"] = iTween.EaseType.linear;
		if (notifyGameObj != null && !string.IsNullOrEmpty (onCompleteName)) {
			param ["oncomplete"] = onCompleteName;
			param ["oncompletetarget"] = notifyGameObj;
		}
		iTween.MoveTo (targetGameObj, param);
	}

}
