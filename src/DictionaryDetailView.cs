/*
 * Shows one dictionary entry in detail: its number, element, name, description, a set of
 * growth-stage buttons for each sex, and a large image of the selected stage. Initialize picks a
 * starting sex, growth and color from the first recorded growth. It then creates every button for
 * both sexes, enables the ones the user has reached, highlights the selection and draws the image.
 * The sex, growth and colorId fields hold the shared selection: a button click overwrites all
 * three and reruns the highlight and image update.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DictionaryDetailView : MonoBehaviour
{

	/// <summary>
	/// Base edge length passed with a size rate and 3 to InsectUtil.GetInsectSize to set the insect
	/// image's sizeDelta.
	/// </summary>
	private const float INSECT_ORIGIN_SIZE = 300f;

	[SerializeField]
	private Image insectImage;
	[SerializeField]
	private Text noText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Image elementImage;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private GameObject maleInfoGroupObj;
	[SerializeField]
	private GameObject maleInfoGroup2Obj;
	[SerializeField]
	private GameObject femaleInfoGroupObj;
	[SerializeField]
	private GameObject femaleInfoGroup2Obj;
	[SerializeField]
	private GameObject uiObj;
	[SerializeField]
	private Button storyButton;

	/// <summary>
	/// The group's growths list decides which buttons exist, and its per-sex size rate lists are
	/// indexed in step with that list.
	/// </summary>
	private UserDictionaryGroupModel userDictionaryGroupModel;

	/// <summary>
	/// The current selection, written by Initialize and by each button's click handler, and read
	/// when highlighting and drawing.
	/// </summary>
	private int sex;
	private int growth;
	private int colorId;

	/// <summary>
	/// Holds the buttons of both sexes; GetGrowthButton searches it by (sex, growth, colorId).
	/// </summary>
	private List<DictionaryDetailGrowthButton> growthButtons = new List<DictionaryDetailGrowthButton>();

	public System.Action onClickBackButton;
	public System.Action onClickCloseButton;

	void Update () {
	}

	public void Initialize (UserDictionaryGroupModel userDictionaryGroupModel)
	{
		this.userDictionaryGroupModel = userDictionaryGroupModel;

		// Male is chosen whenever any male growth is recorded, otherwise female; the first
		// recorded growth of that sex becomes the starting stage.
		if (0 < userDictionaryGroupModel.userDictionary.maleGrowths.Count) {
			sex = (int)GameDef.INSECT_SEX.MALE;
		} else {
			sex = (int)GameDef.INSECT_SEX.FEMALE;
		}

		if (sex == (int)GameDef.INSECT_SEX.MALE) {
			growth = userDictionaryGroupModel.userDictionary.maleGrowths [0];
			// Only growth 5 has several color buttons, so it takes the first recorded color; every
			// other stage uses color 1, the only color its button has.
			if (growth == 5) {
				colorId = userDictionaryGroupModel.userDictionary.maleColorIds [0];
			} else {
				colorId = 1;
			}
		} else {
			growth = userDictionaryGroupModel.userDictionary.femaleGrowths [0];
			if (growth == 5) {
				colorId = userDictionaryGroupModel.userDictionary.femaleColorIds [0];
			} else {
				colorId = 1;
			}
		}

		// Until isGotImago is set, the name and description show the unknown texts, while the
		// number and element are still shown.
		if (this.userDictionaryGroupModel.isGotImago) {
			nameText.text = InsectUtil.GetNameString (this.userDictionaryGroupModel.insect, growth, true);
			descriptionText.text = this.userDictionaryGroupModel.insect.description;
		} else {
			nameText.text = StringDef.GetString (StringDef.TextId.DICTIONARY_UNKNOWN_NAME);
			descriptionText.text = StringDef.GetString (StringDef.TextId.DICTIONARY_UNKNOWN_DESCRIPTION);
		}

		// The order is zero-padded to three digits, so order 7 is shown as the No text followed by
		// " 007".
		noText.text = StringDef.GetString (StringDef.TextId.TEXT_NO) + " " + string.Format("{0:000}", this.userDictionaryGroupModel.dictionaryOrder);

		elementImage.sprite = InsectUtil.GetElementSprite (userDictionaryGroupModel.insect.element);

		storyButton.gameObject.SetActive (false);

		// Buttons must exist before enabling and highlighting, because both look them up in
		// growthButtons.
		CreateDictionaryDetailGrowthButtons ();
		SetGrowthButtonsEnabled ();

		UpdateButtonsSelected ();

		UpdateInsectInfo ();
	}

	private void UpdateInsectInfo ()
	{
		if (sex == (int)GameDef.INSECT_SEX.MALE) {
			UpdateInsectImage (userDictionaryGroupModel.userDictionary.maleGrowths);
		} else {
			UpdateInsectImage (userDictionaryGroupModel.userDictionary.femaleGrowths);
		}
	}

	private void UpdateInsectImage (List<int> growths)
	{
		RectTransform rt = insectImage.GetComponent<RectTransform> ();

		// Unreached and non-positive stages show the question icon at rate 100 instead of the
		// species sprite.
		if (growths.Contains (growth) && 0 < growth) {
			insectImage.sprite = InsectUtil.GetInsectSprite (userDictionaryGroupModel.insect.id, sex, growth, colorId);
			int index = userDictionaryGroupModel.growths.IndexOf (growth);
			// The size rate is taken from the selected sex's rates, indexed by the growth's
			// position in the group's growth list.
			int rate = (sex == (int)GameDef.INSECT_SEX.MALE ? userDictionaryGroupModel.maleSizeRates : userDictionaryGroupModel.femaleSizeRates) [index];
			rt.sizeDelta = InsectUtil.GetInsectSize (rate, 3, INSECT_ORIGIN_SIZE);
		} else {
			insectImage.sprite = Resources.Load<Sprite> ("Textures/Common/ic_question");
			rt.sizeDelta = InsectUtil.GetInsectSize (100, 3, INSECT_ORIGIN_SIZE);
		}
	}

	/// <summary>
	/// The click closure writes this button's sex, growth and color into the view's selection, then
	/// refreshes the highlight and the image; the transform parameter hides the component's own
	/// transform.
	/// </summary>
	private DictionaryDetailGrowthButton CreateDictionaryDetailGrowthButton (int sex, int growth, int colorId, Transform transform)
	{
		DictionaryDetailGrowthButton item = ObjectUtil.CreateObjectFromPath<DictionaryDetailGrowthButton> ("Prefabs/Labo/DictionaryDetailGrowthButton", transform);
		// Growth 5 buttons are created without the arrow; all other growths get one.
		bool showArrow = growth == 5 ? false : true;
		item.Initialize (userDictionaryGroupModel.insect, sex, growth, colorId, showArrow);
		item.onClickInsectButton = (int inputSex, int inputGrowth, int inputColorId) => {
			this.sex = inputSex;
			this.growth = inputGrowth;
			this.colorId = inputColorId;

			UpdateButtonsSelected ();
			UpdateInsectInfo ();
		};
		return item;
	}

	/// <summary>
	/// Every highlight is cleared first, and GetGrowthButton returns a single match, so at most one
	/// button stays selected; no match leaves none selected.
	/// </summary>
	private void UpdateButtonsSelected ()
	{
		foreach (DictionaryDetailGrowthButton growthButton in growthButtons) {
			growthButton.SetSelected (false);
		}

		DictionaryDetailGrowthButton button = GetGrowthButton (sex, growth, colorId);
		if (button != null) {
			button.SetSelected (true);
		}
	}

	private void CreateDictionaryDetailGrowthButtons ()
	{
		// Counts one button per growth other than one growth-5 entry, plus colorNum color buttons;
		// for example, growths [1,3,5] with colorNum 3 give 3 - 1 + 3 = 5, which exceeds 4, so the
		// layout uses two rows.
		int growthNum = userDictionaryGroupModel.growths.Count - 1 + userDictionaryGroupModel.colorNum;
		bool isOneLine = growthNum <= 4 ? true : false;

		CreateDictionaryDetailGrowthButtonsForSex (GameDef.INSECT_SEX.MALE, isOneLine);
		CreateDictionaryDetailGrowthButtonsForSex (GameDef.INSECT_SEX.FEMALE, isOneLine);
	}

	private void CreateDictionaryDetailGrowthButtonsForSex (GameDef.INSECT_SEX sex, bool isOneLine)
	{
		// In the two-row layout, growth-5 color buttons go to the second container while other
		// stages stay in the first; color buttons are created from colorNum down to 1.
		foreach (int growth in userDictionaryGroupModel.growths) {
			if (growth == 5) {
				Transform parentTransform;
				if (isOneLine) {
					parentTransform = sex == GameDef.INSECT_SEX.MALE ? maleInfoGroupObj.transform : femaleInfoGroupObj.transform;
				} else {
					parentTransform = sex == GameDef.INSECT_SEX.MALE ? maleInfoGroup2Obj.transform : femaleInfoGroup2Obj.transform;
				}
				for (int colorId = userDictionaryGroupModel.colorNum; 1 <= colorId; colorId--) {
					DictionaryDetailGrowthButton button = CreateDictionaryDetailGrowthButton (((int)sex), growth, colorId, parentTransform);
					growthButtons.Add (button);
				}
			} else {
				Transform parentTransform = sex == GameDef.INSECT_SEX.MALE ? maleInfoGroupObj.transform : femaleInfoGroupObj.transform;
				DictionaryDetailGrowthButton button = CreateDictionaryDetailGrowthButton (((int)sex), growth, 1, parentTransform);
				growthButtons.Add (button);
			}
		}
	}

	/// <summary>
	/// With no user dictionary record, no button is enabled, and they keep the state they were
	/// created in.
	/// </summary>
	private void SetGrowthButtonsEnabled ()
	{
		if (userDictionaryGroupModel.userDictionary == null) {
			return;
		}

		SetGrowthButtonsEnabledForSex ((int)GameDef.INSECT_SEX.MALE, userDictionaryGroupModel.userDictionary.maleGrowths);
		SetGrowthButtonsEnabledForSex ((int)GameDef.INSECT_SEX.FEMALE, userDictionaryGroupModel.userDictionary.femaleGrowths);
	}

	/// <summary>
	/// Growths of 0 or below are skipped; a recorded growth 5 enables every color button from 1 to
	/// colorNum, whichever colors were recorded, and any other growth enables its color-1 button.
	/// </summary>
	private void SetGrowthButtonsEnabledForSex (int sex, List<int> growths)
	{
		foreach (int growth in growths) {
			if (growth <= 0) {
				continue;
			}

			if (growth == 5) {
				for (int colorId = userDictionaryGroupModel.colorNum; 1 <= colorId; colorId--) {
					DictionaryDetailGrowthButton button = GetGrowthButton (sex, growth, colorId);
					button.SetEnabled (true);
				}
			} else {
				DictionaryDetailGrowthButton button = GetGrowthButton (sex, growth, 1);
				button.SetEnabled (true);
			}
		}
	}

	/// <summary>
	/// Returns the first button whose sex, growth and color all match, or null.
	/// </summary>
	private DictionaryDetailGrowthButton GetGrowthButton (int sex, int growth, int colorId)
	{
		foreach (DictionaryDetailGrowthButton growthButton in growthButtons) {
			if (growthButton.sex == sex && growthButton.growth == growth && growthButton.colorId == colorId) {
				return growthButton;
			}
		}
		return null;
	}

	#region ボタン操作

	/// <summary>
	/// The callback runs before the view destroys its own GameObject.
	/// </summary>
	public void OnClickBackButton ()
	{
		if (onClickBackButton != null) {
			onClickBackButton ();
		}

		Destroy (gameObject);
	}

	public void OnClickCloseButton ()
	{
		if (onClickCloseButton != null) {
			onClickCloseButton ();
		}

		Destroy (gameObject);
	}

	public void OnClickStoryButton ()
	{

	}

	#endregion
}
