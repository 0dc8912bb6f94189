/*
 * Base MonoBehaviour for procedural insect motion, driven by a time value that callers set or
 * advance through SetTime and AddTime. The static factory adds the subclass for a move type.
 * Initialize then records the image's and the container's starting local positions and the facing,
 * and finally lets the subclass set its move type, walk permission and walk duration. Each
 * UpdateMoveAnimation call applies the subclass's body motion to the image. When both walk flags
 * are set, it also moves the container horizontally and sets the facing from which half of the
 * walk cycle the time falls in. The shared helpers turn a time into a repeating piecewise-linear
 * offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class InsectMoveAnimation : MonoBehaviour
{
	//移動の最大距離
	protected const float WALK_MOVE_VALUE = 150f;

	protected UnityEngine.UI.Image insectImage;
	/// <summary>
	/// Invoked with the facing value every time SetIsReverseImage runs, including in Initialize and
	/// on every walking update, whether or not the facing actually changed.
	/// </summary>
	public System.Action<bool> onChangeReverseImage;

	//移動種類
	protected int moveType;
	//歩くかどうか
	protected bool isWalk;
	//左右反転画像かどうか
	protected bool isReverseImage;

	//元の位置
	protected Vector2 originPos;
	//昆虫の元の位置
	protected Vector2 insectOriginPos;
	//経過時間
	protected float time = 0f;

	//歩けるようにするかどうか
	protected bool canWalk = true;
	//歩行時間
	protected float walkDuration = 15.0f;
	//総サイズ倍率
	protected float sizeScale = 1.0f;
	//移動量
	protected float walkMoveValue = WALK_MOVE_VALUE;

	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Unknown move types fall back to the larva animation; the returned component still needs
	/// Initialize before any update.
	/// </summary>
	public static InsectMoveAnimation AddInsectMoveAnimation (GameObject gameObj, int moveType)
	{

		switch (moveType) {

		case (int)INSECT_MOVE_TYPE.NONE:
			return gameObj.AddComponent<NoneInsectMoveAnimation> ();

		case (int)INSECT_MOVE_TYPE.SCALE:
			return gameObj.AddComponent<ScaleInsectMoveAnimation> ();

		case (int)INSECT_MOVE_TYPE.WALK_NORMAL:
			return gameObj.AddComponent<WalkInsectMoveAnimation> ();

		case (int)INSECT_MOVE_TYPE.WALK_LARVA:
			return gameObj.AddComponent<LarvaInsectMoveAnimation> ();

		case (int)INSECT_MOVE_TYPE.JUMP:
			return gameObj.AddComponent<JumpInsectMoveAnimation> ();

		case (int)INSECT_MOVE_TYPE.FLOAT_FLY:
			return gameObj.AddComponent<FloatFlyInsectMoveAnimation> ();

		case (int)INSECT_MOVE_TYPE.BEE_FLY:
			return gameObj.AddComponent<BeeFlyInsectMoveAnimation> ();

		case (int)INSECT_MOVE_TYPE.LINEAR_FLY:
			return gameObj.AddComponent<LinearFlyInsectMoveAnimation> ();

		default:
			return gameObj.AddComponent<LarvaInsectMoveAnimation> ();

		}

	}

	/// <summary>
	/// Must run before any update, because insectImage and both origin positions are captured here
	/// and every subclass offsets from them; InitializeForMoveType runs last so subclass values for
	/// walkDuration and canWalk replace the field defaults.
	/// </summary>
	public void Initialize (UnityEngine.UI.Image insectImage, bool isWalk, bool isReverseImage, float sizeScale)
	{
		this.insectImage = insectImage;
		this.isWalk = isWalk;
		this.isReverseImage = isReverseImage;
		this.sizeScale = sizeScale;

		RectTransform insectRectTransform = this.insectImage.GetComponent<RectTransform> ();

		//昆虫の初期位置を保存
		this.insectOriginPos = insectRectTransform.localPosition;

		//左右どちらを向くかの初期値を決める
		SetIsReverseImage (isReverseImage, insectRectTransform.localScale);

		//親要素の初期位置を保存
		this.UpdateOriginPos ();

		this.InitializeForMoveType ();
	}

	public virtual void InitializeForMoveType ()
	{
	}

	/// <summary>
	/// Re-reads the container position as the centre of the horizontal sweep; if the container is
	/// moved elsewhere without calling this, the next walking update snaps it back around the old
	/// centre.
	/// </summary>
	public void UpdateOriginPos ()
	{
		RectTransform rectTransform = GetComponent<RectTransform> ();

		this.originPos = rectTransform.localPosition;
	}

	public Vector2 GetOriginPos ()
	{
		return this.originPos;
	}

	public void SetTime (float time)
	{
		this.time = time;
	}

	public void SetOriginPosTime ()
	{
		// A quarter of the walk cycle: with WalkHorizontalAnimation's even 0.5/0.5 curve and
		// walkDuration 20, time 5 gives addValue walkMoveValue/2, so the container sits exactly at
		// originPos.
		this.time = this.walkDuration / 2.0f / 2.0f;
	}

	public void AddTime (float addTime)
	{
		this.time += addTime;
	}

	public void SetIsWalk (bool isWalk)
	{
		this.isWalk = isWalk;
	}

	public void SetWalkMoveValue (float walkMoveValue)
	{
		this.walkMoveValue = walkMoveValue;
	}

	public float GetWalkDuration ()
	{
		return this.walkDuration;
	}

	/// <summary>
	/// Body motion always runs; horizontal travel and the facing update need both isWalk from the
	/// caller and canWalk from the subclass.
	/// </summary>
	public void UpdateMoveAnimation ()
	{
		this.BaseMoveAnimation ();
		if (this.isWalk && this.canWalk) {
			this.HorizontalMoveAnimation ();
			RectTransform insectRectTransform = this.insectImage.GetComponent<RectTransform> ();
			this.SetIsReverseImage (IsReverseTime (this.moveType, this.walkDuration, this.time), insectRectTransform.localScale);
		}

	}

	protected virtual void BaseMoveAnimation ()
	{
	}

	protected virtual void HorizontalMoveAnimation ()
	{
	}

	public bool IsReverseImage ()
	{
		return this.isReverseImage;
	}

	/// <summary>
	/// Only the sign of the x scale encodes facing; magnitudes come from the passed scale, and z
	/// becomes 0 because the Vector3 is built from two values.
	/// </summary>
	protected void SetIsReverseImage (bool value, Vector2 scale)
	{
		this.isReverseImage = value;

		float absX = Mathf.Abs (scale.x);
		float absY = Mathf.Abs (scale.y);

		if (value) {
			insectImage.transform.localScale = new Vector3 (-absX, absY);
		} else {
			insectImage.transform.localScale = new Vector3 (absX, absY);
		}

		if (this.onChangeReverseImage != null) {
			this.onChangeReverseImage (value);
		}
	}

	//指定した移動量まで往復させる
	protected void WalkHorizontalAnimation
	(int moveType, float walkDuration, float currentTime, 
	 RectTransform rectTransform, Vector2 originPosition)
	{
		// Sweeps from originPosition.x - walkMoveValue/2 up to + walkMoveValue/2 and back once per
		// walkDuration, so the walk stays centred; with walkMoveValue 150, x ranges over origin
		// ±75.
		float addValue = GetPingPong2PhaseValue (currentTime, walkDuration, walkMoveValue, 0.5f, 0.5f);
		float finalPosX = originPosition.x - walkMoveValue / 2f + addValue;
		Vector2 newLocalPos = new Vector2 (finalPosX, originPosition.y);
		rectTransform.localPosition = newLocalPos;
	}

	//周期の前半分を加算量を傾斜に見立てて、傾斜比率(%)の位置まで移動してくる（Yoyo,2Phase）
	//もし傾斜比率が10,90だったら、素早く(全体の10％の時間で)顕著な動きをして、(残りの90％の時間は）ゆっくり（90％の時間で）加算量まで移動する
	//もし傾斜比率が90,10だったら、ゆっくり(全体の90％の時間で)の動きをして、(残りの10％の時間は）顕著に（10％の時間で）加算量まで移動する
	protected float Get2PhaseAddValue (float currentTime, float duration, float maxMoveValue, float phase1DurationRate, float phase1MoveRate)
	{
		//周期で時間を均等化する
		float equalizedTime = currentTime % duration;
		//１フェーズの経過時間上限
		float phase1Duration = duration * phase1DurationRate;
		//２フェーズの経過時間上限
		float phase2Duration = duration - phase1Duration;
		//１フェーズの移動量上限
		float phase1MoveValue = maxMoveValue * phase1MoveRate;
		//２フェーズの移動量上限
		float phase2MoveValue = maxMoveValue - phase1MoveValue;

		//１フェーズ目の処理
		if (equalizedTime < phase1Duration) {
			// Phase 1 rises linearly to phase1MoveValue and phase 2 continues to maxMoveValue;
			// e.g. duration 1, max 10, rates 0.7 and 0.1: t=0.35 gives 0.5, t=0.85 gives 1 +
			// 9*0.15/0.3 = 5.5.
			return GetValueByDuration (equalizedTime, phase1MoveValue, phase1Duration);
		} else {
			//２フェーズ目の変化後の値
			float phase2ChangedValue = GetValueByDuration (equalizedTime - phase1Duration, phase2MoveValue, phase2Duration);
			//足りないフェーズ１の移動量を補う
			return phase1MoveValue + phase2ChangedValue;
		}
	}

	//往復移動（Yoyo,2Pahse）
	protected float GetPingPong2PhaseValue (float currentTime, float duration, float maxValue, float phase1DurationRate, float phase1AddRate)
	{
		//周期で時間を均等化する
		float equalizedTime = currentTime % duration;
		//往路の終わりの時間
		float maxPhaseTime = duration / 2f;
		//往路
		if (equalizedTime < maxPhaseTime) {
			// Outbound half rises from 0 to maxValue over duration/2 with the given rates.
			return Get2PhaseAddValue (equalizedTime, maxPhaseTime, maxValue, phase1DurationRate, phase1AddRate);
		} else {
			//復路
			float addTime = equalizedTime - maxPhaseTime;
			// The return half is a time-reversed copy of the outbound half: rates become 1 - rate
			// and the result is subtracted from maxValue, so a slow-then-fast rise (0.7, 0.1)
			// comes back fast-then-slow and reaches 0 at the period's end.
			float changedValue = Get2PhaseAddValue (addTime, maxPhaseTime, maxValue, 1 - phase1DurationRate, 1 - phase1AddRate);
			return maxValue - changedValue;
		}
	}

	//動きと戻りが2フェーズ（InOut,2Phase)
	protected float GetInOut2PhaseValue (float currentTime, float duration, float maxValue, float phase1DurationRate, float phase1AddRate)
	{
		//周期で時間を均等化する
		float equalizedTime = currentTime % duration;
		// Unlike the ping-pong helper this keeps climbing: the first half reaches maxValue/2 and
		// the second continues from maxValue/2 to maxValue, so each period ends at maxValue before
		// wrapping to 0.
		float stopTime = duration / 2f;
		if (equalizedTime < stopTime) {
			return Get2PhaseAddValue (equalizedTime, stopTime, maxValue / 2, phase1DurationRate, phase1AddRate);
		} else {
			//戻りの動き
			float backTime = equalizedTime - stopTime;
			float changedValue = Get2PhaseAddValue (backTime, stopTime, maxValue / 2, 1 - phase1DurationRate, 1 - phase1AddRate);
			return maxValue / 2 + changedValue;
		}
	}

	//経過時間と全体量から変化量を出す
	protected float GetValueByDuration (float currentDuration, float maxValue, float duration)
	{
		// Linear share of maxValue; the zero check returns 0 at the start even when duration is 0,
		// where the division would give NaN.
		return (currentDuration == 0) ? 0f : maxValue * (currentDuration / duration);
	}

	//元の位置より前にいるかどうか
	protected bool IsReverseTime (int moveType, float duration, float currentTime)
	{
		float stopTime = duration / 2.0f;
		float equalizedTime = currentTime % duration;
		// True in the first half of the cycle, when the sweep moves toward +x, so the image gets a
		// negative x scale while travelling right.
		return (equalizedTime < stopTime) ? true : false;
	}

	/// <summary>
	/// 昆虫の移動種類
	/// </summary>
	public enum INSECT_MOVE_TYPE
	{
		/// <summary>
		/// 移動しない
		/// </summary>
		NONE,
		/// <summary>
		/// 上下に移動
		/// </summary>
		SCALE,
		/// <summary>
		/// カサカサ移動
		/// </summary>
		WALK_NORMAL,
		/// <summary>
		/// にょろにょろ移動
		/// </summary>
		WALK_LARVA,
		/// <summary>
		/// ぴょんぴょん移動
		/// </summary>
		JUMP,
		/// <summary>
		/// ふわふわ移動
		/// </summary>
		FLOAT_FLY,
		/// <summary>
		/// ぶんぶん移動
		/// </summary>
		BEE_FLY,
		/// <summary>
		/// すいすい移動
		/// </summary>
		LINEAR_FLY,
	}
}
