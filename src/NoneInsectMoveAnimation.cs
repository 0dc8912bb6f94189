/*
 * Motionless variant: walking is disabled and both hooks do nothing, so updates leave the image
 * and container untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoneInsectMoveAnimation : InsectMoveAnimation
{
	// Use this for initialization
	void Start ()
	{
	}

	public override void InitializeForMoveType ()
	{
		this.moveType = (int)INSECT_MOVE_TYPE.NONE;
		this.canWalk = false;
	}

	protected override void BaseMoveAnimation ()
	{
	}

	protected override  void HorizontalMoveAnimation ()
	{
	}
}
