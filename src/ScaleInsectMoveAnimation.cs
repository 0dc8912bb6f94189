/*
 * Stationary pulsing variant: every 0.6 seconds the image widens by up to 5% while shrinking
 * vertically by the same amount; walking is disabled, so the container never moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleInsectMoveAnimation : InsectMoveAnimation
{

	// Use this for initialization
	void Start ()
	{
	}

	public override void InitializeForMoveType ()
	{
		this.moveType = (int)INSECT_MOVE_TYPE.SCALE;
		this.canWalk = false;
	}

	protected override void BaseMoveAnimation ()
	{
		RectTransform baseTransform = this.insectImage.GetComponent<RectTransform> ();

		float reverseRate = GetPingPong2PhaseValue (time, 0.6f, 0.05f, 0.5f, 0.5f);
		// Width grows away from zero in either facing, e.g. a reversed image reaches -1.05 at the
		// peak.
		float scaleX = (isReverseImage) ? -1f - reverseRate : 1f + reverseRate;
		float scaleY = 1f - reverseRate;

		baseTransform.localScale = new Vector2 (scaleX, scaleY);

	}

	protected override  void HorizontalMoveAnimation ()
	{
		RectTransform mainTransform = GetComponent<RectTransform> ();
		WalkHorizontalAnimation (this.moveType, this.walkDuration, this.time, mainTransform, this.originPos);
	}
}
