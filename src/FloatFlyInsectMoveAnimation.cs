/*
 * Floating flyer variant: the image bobs up and down by 10 × sizeScale over 1.5 seconds while its
 * vertical scale pulses, and when walking, the container sweeps horizontally on a 15-second round
 * trip.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatFlyInsectMoveAnimation : InsectMoveAnimation
{
	// Use this for initialization
	void Start ()
	{
	}

	public override void InitializeForMoveType ()
	{
		moveType = (int)INSECT_MOVE_TYPE.FLOAT_FLY;
		canWalk = true;
		walkDuration = 15.0f;
	}

	protected override void BaseMoveAnimation ()
	{
		RectTransform baseTransform = this.insectImage.GetComponent<RectTransform> ();

		float addHeight = GetPingPong2PhaseValue (time, 1.5f, this.sizeScale * 10.0f, 0.5f, 0.5f);
		Vector2 movedPosition = new Vector2 (this.insectOriginPos.x, this.insectOriginPos.y + addHeight);
		baseTransform.localPosition = movedPosition;

		//高さに合わせて、見た目の大きさを調整する
		float addHeightRate = GetPingPong2PhaseValue (time, 0.4f, 0.1f, 0.6f, 0.5f);
		// addHeightRate peaks at 0.1 mid-cycle, so scale Y dips from 1.0 to 0.9 and back every 0.4
		// seconds.
		float addedScaleY = 1.0f - addHeightRate;
		baseTransform.localScale = new Vector2 (baseTransform.localScale.x, addedScaleY);

	}

	protected override  void HorizontalMoveAnimation ()
	{
		RectTransform mainTransform = GetComponent<RectTransform> ();
		WalkHorizontalAnimation (this.moveType, this.walkDuration, this.time, mainTransform, this.originPos);
	}
}
