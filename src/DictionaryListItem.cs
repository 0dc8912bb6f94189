/*
 * Builds one row of the dictionary list: its number, element icon, name, a representative insect
 * image and a strip of growth-stage tiles for each sex. Initialize fills the texts and picks the
 * image, then creates every tile for both sexes and enables the ones the user has reached. A row
 * whose insectId is 0, such as the gap placeholders built by the list view, keeps the faded
 * question image, hides the element icon and disables the detail button. Otherwise the detail
 * button passes the row's group to onClickDetailButton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DictionaryListItem : MonoBehaviour
{

	private UserDictionaryGroupModel userDictionaryGroupModel;

	[SerializeField]
	private Image elementImage;
	[SerializeField]
	private Image insectImage;
	[SerializeField]
	private Image insectImageBg;
	[SerializeField]
	private Text noText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Button rewardButton;
	[SerializeField]
	private Button detailButton;
	[SerializeField]
	private GameObject maleInfoGroupObj;
	[SerializeField]
	private GameObject femaleInfoGroupObj;

	public System.Action<UserDictionaryGroupModel> onClickDetailButton;

	private List<DictionaryListGrowthImage> growthImages = new List<DictionaryListGrowthImage> ();


	void Start ()
	{
		
	}

	public void Initialize (UserDictionaryGroupModel userDictionaryGroupModel)
	{
		this.userDictionaryGroupModel = userDictionaryGroupModel;

		noText.text = StringDef.GetString (StringDef.TextId.TEXT_NO) + " " + string.Format("{0:000}", userDictionaryGroupModel.dictionaryOrder);

		SetInsectImage ();
		// insectId 0 marks an empty entry, which shows no element icon.
		if (this.userDictionaryGroupModel.userDictionary.insectId == 0) {
			elementImage.gameObject.SetActive (false);
		} else {
			elementImage.gameObject.SetActive (true);
			elementImage.sprite = InsectUtil.GetElementSprite (userDictionaryGroupModel.insect.element);
		}

		if (this.userDictionaryGroupModel.isGotImago) {
			// The name is always built with growth 4, whatever stages were recorded.
			nameText.text = InsectUtil.GetNameString (userDictionaryGroupModel.insect, 4, true);
		} else {
			nameText.text = StringDef.GetString (StringDef.TextId.DICTIONARY_UNKNOWN_NAME);
		}

		if (this.userDictionaryGroupModel.userDictionary.insectId == 0) {
			detailButton.interactable = false;
		} else {
			detailButton.interactable = true;
		}
		rewardButton.gameObject.SetActive(false);

		CreateDictionaryListGrowthImages ();
		SetGrowthImagesEnabled ();
	}

	private void SetInsectImage ()
	{
		// Starts from the faded question icon on a grey background; this stays when insectId is 0
		// or when neither sex has a positive growth.
		insectImage.sprite = Resources.Load<Sprite> ("Textures/Common/ic_question");
		insectImage.color = new Color (1f, 1f, 1f, 0.5f);
		insectImageBg.color = new Color (0.7f, 0.7f, 0.7f);

		if (userDictionaryGroupModel.userDictionary.insectId == 0) {
			return;
		}

		// Male is tried first; female is used only when male has no growth above 0.
		if (SetInsectImageForSex ((int)GameDef.INSECT_SEX.MALE, userDictionaryGroupModel.userDictionary.maleGrowths, userDictionaryGroupModel.userDictionary.maleColorIds)) {
			return;
		}
		if (SetInsectImageForSex ((int)GameDef.INSECT_SEX.FEMALE, userDictionaryGroupModel.userDictionary.femaleGrowths, userDictionaryGroupModel.userDictionary.femaleColorIds)) {
			return;
		}
	}

	/// <summary>
	/// Shows the highest recorded growth with the lowest recorded color at full opacity; for
	/// example, growths [1,3,5] with colorIds [3,2] give growth 5 and color 2. Returns false,
	/// leaving the image untouched, when the highest growth is 0.
	/// </summary>
	private bool SetInsectImageForSex (int sex, List<int> growths, List<int> colorIds)
	{
		int growth = GetMaxGrowth (growths);
		if (growth == 0) {
			return false;
		}

		int colorId = GetMinColorId (colorIds);

		insectImage.sprite = InsectUtil.GetInsectSprite (userDictionaryGroupModel.insect.id, sex, growth, colorId);
		insectImage.color = new Color (1f, 1f, 1f, 1f);
		insectImageBg.color = new Color (1f, 1f, 1f);
		return true;
	}

	/// <summary>
	/// Starts at 0, so an empty list or one with only non-positive values returns 0.
	/// </summary>
	private int GetMaxGrowth (List<int> growths)
	{
		int maxGrowth = 0;
		foreach (int growth in growths) {
			if (maxGrowth < growth) {
				maxGrowth = growth;
			}
		}
		return maxGrowth;
	}

	private int GetMinColorId (List<int> colorIds)
	{
		// 999 means none found, so an empty list returns color 1; this only holds while color ids
		// stay below 999.
		int minColorId = 999;
		foreach (int colorId in colorIds) {
			if (colorId < minColorId) {
				minColorId = colorId;
			}
		}
		return ((minColorId == 999) ? 1 : minColorId);
	}

	private DictionaryListGrowthImage CreateDictionaryListGrowthImage (string text, int sex, int growth, int colorId, Transform transform)
	{
		DictionaryListGrowthImage item = ObjectUtil.CreateObjectFromPath<DictionaryListGrowthImage> ("Prefabs/Labo/DictionaryListGrowthImage", transform);
		item.Initialize (text, sex, growth, colorId);
		return item;
	}

	private void CreateDictionaryListGrowthImages ()
	{
		CreateDictionaryListGrowthImagesForSex (GameDef.INSECT_SEX.MALE);
		CreateDictionaryListGrowthImagesForSex (GameDef.INSECT_SEX.FEMALE);
	}

	private void CreateDictionaryListGrowthImagesForSex (GameDef.INSECT_SEX sex)
	{
		Transform parentTransform = sex == GameDef.INSECT_SEX.MALE ? maleInfoGroupObj.transform : femaleInfoGroupObj.transform;

		foreach (int growth in userDictionaryGroupModel.growths) {
			if (growth == 5) {
				// printNum counts up while colorId counts down, and the tile's color key is
				// printNum. With colorNum 3, the labels are G, G2 and G3 with color keys 1, 2 and
				// 3, so each color from 1 to colorNum gets one tile.
				int printNum = 1;
				for (int colorId = userDictionaryGroupModel.colorNum; 1 <= colorId; colorId--) {
					string growthString;
					if (printNum != 1) {
						growthString = InsectUtil.GetGrowthString (growth) + printNum.ToString ();
					} else {
						growthString = InsectUtil.GetGrowthString (growth);
					}

					DictionaryListGrowthImage image = CreateDictionaryListGrowthImage (growthString, ((int)sex), growth, printNum, parentTransform);
					growthImages.Add (image);
					printNum++;
				}
			} else {
				string growthString;
				// Growth 3 always gets a fixed "2" suffix on its label; the other stages use the
				// plain growth string.
				if (growth == 3) {
					growthString = InsectUtil.GetGrowthString (growth) + "2";
				} else {
					growthString = InsectUtil.GetGrowthString (growth);
				}
				DictionaryListGrowthImage image = CreateDictionaryListGrowthImage (growthString, ((int)sex), growth, 1, parentTransform);
				growthImages.Add (image);
			}
		}
	}

	private void SetGrowthImagesEnabled ()
	{
		if (userDictionaryGroupModel.userDictionary == null) {
			return;
		}

		SetGrowthImagesEnabledForSex ((int)GameDef.INSECT_SEX.MALE, userDictionaryGroupModel.userDictionary.maleGrowths);
		SetGrowthImagesEnabledForSex ((int)GameDef.INSECT_SEX.FEMALE, userDictionaryGroupModel.userDictionary.femaleGrowths);
	}

	/// <summary>
	/// Growths of 0 or below are skipped; a recorded growth 5 enables every color tile, and any
	/// other growth enables its color-1 tile.
	/// </summary>
	private void SetGrowthImagesEnabledForSex (int sex, List<int> growths)
	{
		foreach (int growth in growths) {
			if (growth <= 0) {
				continue;
			}

			if (growth == 5) {
				for (int colorId = userDictionaryGroupModel.colorNum; 1 <= colorId; colorId--) {
					DictionaryListGrowthImage image = GetGrowthImage (sex, growth, colorId);
					image.SetEnabled (true);
				}
			} else {
				DictionaryListGrowthImage image = GetGrowthImage (sex, growth, 1);
				image.SetEnabled (true);
			}
		}
	}

	/// <summary>
	/// Returns the first tile matching all three keys, or null.
	/// </summary>
	private DictionaryListGrowthImage GetGrowthImage (int sex, int growth, int colorId)
	{
		foreach (DictionaryListGrowthImage growthImage in growthImages) {
			if (growthImage.sex == sex && growthImage.growth == growth && growthImage.colorId == colorId) {
				return growthImage;
			}
		}
		return null;
	}

	#region ボタン操作ほか

	/// <summary>
	/// Passes this row's group; the button is not interactable for insectId 0.
	/// </summary>
	public void OnClickDetailButton ()
	{
		if (onClickDetailButton != null) {
			onClickDetailButton (userDictionaryGroupModel);
		}
	}

	public void OnClickRewardButton ()
	{
	}

	#endregion
}
