/*
 * Crawling larva variant: the image's horizontal scale squeezes by up to 15% on a 0.8-second
 * cycle, while the container walks across a 30-second round trip.
 */
using UnityEngine;
using UnityEngine.UI;

public class LarvaInsectMoveAnimation : InsectMoveAnimation
{
	// Use this for initialization
	void Start ()
	{
	}

	public override void InitializeForMoveType ()
	{
		this.moveType = (int)INSECT_MOVE_TYPE.WALK_LARVA;
		this.canWalk = true;
		this.walkDuration = 30.0f;
	}

	protected override void BaseMoveAnimation ()
	{
		RectTransform baseTransform = this.insectImage.GetComponent<RectTransform> ();

		float reverseRate = GetPingPong2PhaseValue (this.time, 0.8f, 0.15f, 0.5f, 0.5f);
		// The sign follows facing, so a reversed larva pulses between -1 and -0.85, and Y is fixed
		// at 1.
		float scaleX = (isReverseImage) ? -1f + reverseRate : 1f - reverseRate;
		baseTransform.localScale = new Vector2 (scaleX, 1f);

	}

	protected override  void HorizontalMoveAnimation ()
	{
		RectTransform mainTransform = GetComponent<RectTransform> ();
		WalkHorizontalAnimation (this.moveType, this.walkDuration, this.time, mainTransform, this.originPos);
	}
}
