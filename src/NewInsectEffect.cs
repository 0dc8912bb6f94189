/*
 * Plays a "new" badge effect. The badge scales up from zero, then four effect images pulse in
 * loops for as long as the animation runs. The iTween scale-up calls OnCompleteAppearAnimation
 * when it ends, which shows the effect group and turns on per-frame updates. Update then advances
 * a timer and rescales each image from a looping rate. Initialize and StopAnimation hide
 * everything and stop the updates.
 */
using UnityEngine;
using System;

public class NewInsectEffect : MonoBehaviour {

	[SerializeField]
	private UnityEngine.UI.Image newImage;
	[SerializeField]
	private GameObject effectImageGroupObj;
	[SerializeField]
	private UnityEngine.UI.Image effect1Image;
	[SerializeField]
	private UnityEngine.UI.Image effect2Image;
	[SerializeField]
	private UnityEngine.UI.Image effect3Image;
	[SerializeField]
	private UnityEngine.UI.Image effect4Image;

	public Action onClickOk;

	private bool isAnimating;
	/// <summary>
	/// Seconds accumulated while animating; it drives every effect image's loop.
	/// </summary>
	private float time;
	
	void Update () {
		if (!isAnimating) {
			return;
		}
		time += Time.deltaTime;
		UpdateEffect ();
	}

	void Start() {
		
	}
	
	public void Initialize() {
		StopAnimation ();
	}

	public void StartAnimation() {
		StartAppearAnimation ();
	}

	public void StopAnimation() {
		isAnimating = false;
		newImage.gameObject.SetActive (false);
		effectImageGroupObj.SetActive (false);
	}

	private void StartAppearAnimation() {
		newImage.gameObject.SetActive (true);
		newImage.gameObject.transform.localScale = new Vector2 (0, 0);
		// The badge grows to full size in half a second with a back ease, then reports to this
		// object.
		iTween.ScaleTo(newImage.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f,
		                                                "time", 0.5f,
		                                                "easetype", iTween.EaseType.easeInOutBack,
		                                                "oncomplete", "OnCompleteAppearAnimation",
		                                                "oncompletetarget", gameObject));
	}

	public void OnCompleteAppearAnimation () {
		effectImageGroupObj.SetActive (true);
		isAnimating = true;
	}

	private void UpdateEffect() {
		// Each image has its own loop length, phase offset and peak scale, so the four pulse out
		// of step.
		UpdateEffectImage (effect1Image, time, 0.6f, 0.2f, 1.0f);
		UpdateEffectImage (effect2Image, time, 0.4f, 0.1f, 0.6f);
		UpdateEffectImage (effect3Image, time, 0.8f, 0.3f, 0.9f);
		UpdateEffectImage (effect4Image, time, 0.5f, 0.4f, 0.4f);
	}

	private void UpdateEffectImage(UnityEngine.UI.Image image, float currentTime, float duration, float offset, float maxScale) {
		RectTransform rectTrans = image.GetComponent<RectTransform>();
		// The rate comes from AnimationUtil for the shifted time and is multiplied by maxScale; z
		// stays at 1.
		float rate = AnimationUtil.GetLinearLoopAnimationRate (offset + time, duration, true);
		float scale = rate * maxScale;
		rectTrans.localScale = new Vector3 (scale, scale, 1);
	}
}
