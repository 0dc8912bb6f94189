/*
 * Jumping variant: once per ONE_JUMP_DURATION the image rises and falls by up to 50 × sizeScale
 * while stretching vertically. When walking, the container advances a fixed amount per jump across
 * a 12-second round trip.
 */
using UnityEngine;
using UnityEngine.UI;

public class JumpInsectMoveAnimation : InsectMoveAnimation
{
	public static float ONE_JUMP_DURATION = 1.0f;

	// Use this for initialization
	void Start ()
	{
	}

	public override void InitializeForMoveType ()
	{
		moveType = (int)INSECT_MOVE_TYPE.JUMP;
		canWalk = true;
		walkDuration = 12f;
	}

	protected override void BaseMoveAnimation ()
	{
		RectTransform baseTransform = this.insectImage.GetComponent<RectTransform> ();

		// The rise creeps for 70% of the way up, then climbs fast, and the descent mirrors it,
		// peaking at 50 × sizeScale halfway through each one-second jump.
		float addHeight = GetPingPong2PhaseValue (time, ONE_JUMP_DURATION, this.sizeScale * 50.0f, 0.7f, 0.1f);
		Vector2 movedPosition = new Vector2 (this.insectOriginPos.x, this.insectOriginPos.y + addHeight);
		baseTransform.localPosition = movedPosition;

		float addHeightRate = GetPingPong2PhaseValue (time, ONE_JUMP_DURATION, 0.3f, 0.7f, 0.1f);
		// Scale Y runs from 0.9 on the ground to 1.2 at the top of the jump.
		float addedScaleY = 0.9f + addHeightRate;
		baseTransform.localScale = new Vector2 (baseTransform.localScale.x, addedScaleY);

	}

	protected override  void HorizontalMoveAnimation ()
	{
		RectTransform mainTransform = GetComponent<RectTransform> ();
		JumpHorizontalAnimation (this.moveType, this.walkDuration, this.time, mainTransform, this.originPos);
	}

	//指定した移動量まで往復させる
	protected void JumpHorizontalAnimation
	(int moveType, float walkDuration, float currentTime, 
	 RectTransform rectTransform, Vector2 originPosition)
	{
		float equalizedTime = currentTime % walkDuration;

		// With walkDuration 12 and 1-second jumps, the outbound half holds 6 jumps, so
		// walkMoveValue 150 gives 25 per jump.
		float oneWayJumpCount = (this.walkDuration / 2f / JumpInsectMoveAnimation.ONE_JUMP_DURATION);//片道で何回ジャンプすると指定量まで移動できるか
		float oneJumpMoveValue = this.walkMoveValue / oneWayJumpCount;//ジャンプ１回で移動する量
		float addValue;

		float middleTime = this.walkDuration / 2f;
		int approxJumpCount = (int)(equalizedTime / JumpInsectMoveAnimation.ONE_JUMP_DURATION);//ジャンプ回数の概算
		if (equalizedTime < middleTime) {
			float normalizedJumpedMoveValue = approxJumpCount * oneJumpMoveValue;
			// Outbound adds completed jumps times 25 plus the progress within the current jump,
			// which runs from 0 to 25; e.g. time 2.5 gives 50 + 12.5 = 62.5.
			addValue = normalizedJumpedMoveValue + GetInOut2PhaseValue (currentTime, JumpInsectMoveAnimation.ONE_JUMP_DURATION, oneJumpMoveValue, 0.7f, 0.1f);
		} else {
			// Return counts back from walkMoveValue; e.g. time 8.5 gives approxJumpCount 8, so 150
			// - 2*25 = 100, minus the in-jump 12.5 = 87.5.
			float backMoveValue = this.walkMoveValue - (approxJumpCount - (int)oneWayJumpCount) * oneJumpMoveValue;
			addValue = backMoveValue - GetInOut2PhaseValue (currentTime, JumpInsectMoveAnimation.ONE_JUMP_DURATION, oneJumpMoveValue, 0.7f, 0.1f);
		}

		// Shifting by half the travel centres the hops on originPosition.
		float finalPosX = originPosition.x - this.walkMoveValue / 2f + addValue;
		Vector2 newLocalPos = new Vector2 (finalPosX, originPosition.y);
		rectTransform.localPosition = newLocalPos;
	}
}
