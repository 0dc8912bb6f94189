/*
 * Normal walking variant: each 0.8-second step the image hops by up to 3 × sizeScale, stretches
 * vertically by up to 7% and tilts by up to 3.6 degrees. When walking, the container crosses its
 * range on a 20-second round trip.
 */
using UnityEngine;
using UnityEngine.UI;

public class WalkInsectMoveAnimation : InsectMoveAnimation
{
	public static float ONE_WALK_DURATION = 0.8f;

	// Use this for initialization
	void Start ()
	{
	}

	public override void InitializeForMoveType ()
	{
		this.moveType = (int)INSECT_MOVE_TYPE.WALK_NORMAL;
		this.canWalk = true;
		this.walkDuration = 20.0f;
	}

	protected override void BaseMoveAnimation ()
	{
		RectTransform baseTransform = this.insectImage.GetComponent<RectTransform> ();

		//上下に跳ねる
		float addHeight = GetPingPong2PhaseValue (time, ONE_WALK_DURATION, this.sizeScale * 3.0f, 0.9f, 1f);
		// Rates 0.9 and 1 reach full height in the first 90% of the rise and then hold, so each
		// hop pauses about 0.08 seconds at the top and not at the bottom.
		Vector2 movedPosition = new Vector2 (this.insectOriginPos.x, this.insectOriginPos.y + addHeight);
		baseTransform.localPosition = movedPosition;

		//上下に跳ねるときに、Y方向に伸びてから戻る
		float addHeightRate = GetPingPong2PhaseValue (time, ONE_WALK_DURATION, 0.07f, 0.9f, 1f);
		float addedScaleY = 1f + addHeightRate;
		baseTransform.localScale = new Vector2 (baseTransform.localScale.x, addedScaleY);

		//左右に揺れる
		float addAngle = GetPingPong2PhaseValue (time, ONE_WALK_DURATION, 0.01f, 0.9f, 1f);
		// The tilt peaks at 0.01 × 360 = 3.6 degrees and is written as world rotation through
		// eulerAngles.
		baseTransform.eulerAngles = new Vector3 (0, 0, addAngle * 360f);

	}

	protected override  void HorizontalMoveAnimation ()
	{
		RectTransform mainTransform = GetComponent<RectTransform> ();
		WalkHorizontalAnimation (this.moveType, this.walkDuration, this.time, mainTransform, this.originPos);
	}
}
