/*
 * Displays one deck insect on the result screen with its sprite and size, and loops a randomly
 * phased walk animation for it. Initialize must run before the first Update, because Update drives
 * the InsectMoveAnimation that Initialize creates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameResultInsect : MonoBehaviour {
	
	protected const float INSECT_ORIGIN_SIZE = 120f;
	
	[SerializeField]
	private Image insectImage;

	private InsectMoveAnimation insectMoveAnimation;

	private UserInsectModel userInsectModel;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Dividing by 1.3 slows the animation to about 77 percent speed: one real second advances
		// it by about 0.77.
		insectMoveAnimation.AddTime( Time.deltaTime / 1.3f );
		insectMoveAnimation.UpdateMoveAnimation();
	}

	//	初期化
	//
	public void	Initialize(UserInsectModel userInsectModel) {
		this.userInsectModel = userInsectModel;
		this.insectImage.sprite = InsectUtil.GetInsectSpriteByUserInsectModel ( userInsectModel );

		var rectTransform = GetComponent<RectTransform>();
		rectTransform.sizeDelta = InsectUtil.GetInsectSize ( userInsectModel.sizeRate, userInsectModel.sizeType, INSECT_ORIGIN_SIZE );

		this.insectMoveAnimation = InsectMoveAnimation.AddInsectMoveAnimation ( gameObject, userInsectModel.moveType );
		this.insectMoveAnimation.Initialize ( insectImage, false, false, 1f );
		// A random start point within one walk cycle keeps several result insects from moving in
		// step.
		this.insectMoveAnimation.SetTime ( UnityEngine.Random.Range(0f, insectMoveAnimation.GetWalkDuration()) );
		this.insectMoveAnimation.SetWalkMoveValue ( 100f );
	}

}
