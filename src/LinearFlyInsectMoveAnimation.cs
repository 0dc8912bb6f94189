/*
 * Straight-line flyer: the image stretches vertically by up to 3% every 0.2 seconds. When walking,
 * the container crosses its range on a 5-second round trip in a stop-and-go pattern.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinearFlyInsectMoveAnimation : InsectMoveAnimation
{
	// Use this for initialization
	void Start ()
	{
	}

	public override void InitializeForMoveType ()
	{
		this.moveType = (int)INSECT_MOVE_TYPE.LINEAR_FLY;
		this.canWalk = true;
		this.walkDuration = 5.0f;
	}

	protected override void BaseMoveAnimation ()
	{
		RectTransform baseTransform = this.insectImage.GetComponent<RectTransform> ();

		float addHeightRate = GetPingPong2PhaseValue (time, 0.2f, 0.03f, 0.5f, 0.5f);
		float addedScaleY = 1f + addHeightRate;
		baseTransform.localScale = new Vector2 (baseTransform.localScale.x, addedScaleY);

	}

	protected override  void HorizontalMoveAnimation ()
	{
		RectTransform mainTransform = GetComponent<RectTransform> ();
		StopAndGoHorizontalAnimation (this.moveType, this.walkDuration, this.time, mainTransform, this.originPos);
	}

	//指定した移動量までぴたぴたする
	protected void StopAndGoHorizontalAnimation
	(int moveType, float walkDuration, float currentTime, 
	 RectTransform rectTransform, Vector2 originPosition)
	{
		// Rates 0.8 and 1 make the outbound half cover the whole range in 2 seconds and then hold;
		// the mirrored return holds another 0.5 seconds before moving back over 2 seconds. The
		// result is a 1-second pause at the far end and none at the start.
		float addValue = GetPingPong2PhaseValue (currentTime, walkDuration, walkMoveValue, 0.8f, 1f);
		float finalPosX = originPosition.x - walkMoveValue / 2f + addValue;
		Vector2 newLocalPos = new Vector2 (finalPosX, originPosition.y);
		rectTransform.localPosition = newLocalPos;
	}
}
