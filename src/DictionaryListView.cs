/*
 * Shows the dictionary as pages of six rows, numbered by dictionaryOrder. Initialize resets to
 * page 1, sets the entry count to the highest order that has any recorded growth, works out the
 * page count and builds the page. Each page change destroys the current rows and builds the new
 * page, filling gaps in the order with placeholder models. A row's detail click is forwarded
 * through onClickBgButton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DictionaryListView : MonoBehaviour
{
	private const int INSECT_NUM_PER_PAGE = 6;

	[SerializeField]
	private GameObject contentObj;
	[SerializeField]
	private Text pageText;
	[SerializeField]
	private Button leftArrowButton;
	[SerializeField]
	private Button rightArrowButton;

	private List<UserDictionaryGroupModel> userDictionaryGroupModels;
	private List<DictionaryListItem> dictionaryListItems = new List<DictionaryListItem> ();

	private int page = 1;
	private int insectNum;
	private int maxPage;

	public System.Action<UserDictionaryGroupModel> onClickBgButton;
	public System.Action onClickCloseButton;

	void Start ()
	{

	}

	public void Initialize (List<UserDictionaryGroupModel> userDictionaryGroupModels)
	{
		this.userDictionaryGroupModels = userDictionaryGroupModels;
		page = 1;
		insectNum = GetInsectNum ();
		maxPage = GetMaxPage ();
		UpdateListItems ();
		UpdatePager ();
	}

	/// <summary>
	/// Returns the highest dictionaryOrder among entries with at least one male or female growth,
	/// not how many such entries there are; with orders 2 and 9 recorded it returns 9, so orders 1
	/// to 9 are listed.
	/// </summary>
	private int GetInsectNum ()
	{
		int insectNum = 0;
		foreach (UserDictionaryGroupModel userDictionaryGroupModel in userDictionaryGroupModels) {
			if (userDictionaryGroupModel.userDictionary != null) {
				if (0 < userDictionaryGroupModel.userDictionary.maleGrowths.Count || 0 < userDictionaryGroupModel.userDictionary.femaleGrowths.Count) {
					if (insectNum < userDictionaryGroupModel.dictionaryOrder) {
						insectNum = userDictionaryGroupModel.dictionaryOrder;
					}
				}
			}
		}
		return insectNum;
	}

	private int GetMaxPage ()
	{
		// Rounds up: 13 entries give 13 / 6 = 2 with remainder 1, so 3 pages; 0 entries give 0
		// pages.
		int maxPage = insectNum / INSECT_NUM_PER_PAGE;
		if (0 < (insectNum % INSECT_NUM_PER_PAGE)) {
			maxPage++;
		}
		return maxPage;
	}

	private void UpdateListItems ()
	{
		foreach (DictionaryListItem item in dictionaryListItems) {
			Destroy (item.gameObject);
		}
		dictionaryListItems.Clear ();

		CreateDictionaryListItems ();
	}

	private void CreateDictionaryListItems ()
	{
		// Orders are 1-based: page 2 covers 7 to 12, and the end is cut at insectNum, so with
		// insectNum 9 it covers 7 to 9.
		int startIndex = ((page - 1) * INSECT_NUM_PER_PAGE) + 1;
		int lastIndexOfPage = startIndex + INSECT_NUM_PER_PAGE - 1;
		int endIndex = insectNum < lastIndexOfPage ? insectNum : lastIndexOfPage;

		for (int index = startIndex; index <= endIndex; index++) {
			UserDictionaryGroupModel userDictionaryGroupModel = null;
			// The first model with this order is used.
			foreach (UserDictionaryGroupModel model in userDictionaryGroupModels) {
				if (index == model.dictionaryOrder) {
					userDictionaryGroupModel = model;
					break;
				}
			}

			// Gaps in the order get a placeholder model (insectId 0, no growths) carrying the order
			// number, so the row still shows its number.
			if (userDictionaryGroupModel == null) {
				userDictionaryGroupModel = new UserDictionaryGroupModel ();
				userDictionaryGroupModel.dictionaryOrder = index;
				userDictionaryGroupModel.growths = new List<int> ();
				userDictionaryGroupModel.userDictionary = new UserDictionaryModel ();
				userDictionaryGroupModel.userDictionary.maleGrowths = new List<int> ();
				userDictionaryGroupModel.userDictionary.femaleGrowths = new List<int> ();
			}

			DictionaryListItem item = CreateDictionaryListItem (index, userDictionaryGroupModel);
			dictionaryListItems.Add (item);
		}
	}

	private DictionaryListItem CreateDictionaryListItem (int index, UserDictionaryGroupModel userDictionaryGroupModel)
	{
		DictionaryListItem item = ObjectUtil.CreateObjectFromPath<DictionaryListItem> ("Prefabs/Labo/DictionaryListItem", contentObj.transform);
		item.Initialize(userDictionaryGroupModel);
		item.onClickDetailButton = (UserDictionaryGroupModel model) => {
			if (onClickBgButton != null) {
				onClickBgButton (model);
			}
		};
		return item;
	}

	private void UpdatePager ()
	{
		// Each arrow is shown only when a page exists in that direction, which keeps paging within
		// 1 to maxPage. With no entries the text reads "1/0" and both arrows stay hidden.
		leftArrowButton.gameObject.SetActive (false);
		rightArrowButton.gameObject.SetActive (false);
		if (1 < page) {
			leftArrowButton.gameObject.SetActive (true);
		}
		if (page < maxPage) {
			rightArrowButton.gameObject.SetActive (true);
		}

		pageText.text = page.ToString () + "/" + maxPage;
	}

	private void PrevPage ()
	{
		page--;
		UpdateListItems ();
		UpdatePager ();
	}

	private void NextPage ()
	{
		page++;
		UpdateListItems ();
		UpdatePager ();
	}

	#region ボタン操作ほか

	public void OnClickLeftArrowButton ()
	{
		PrevPage ();
	}

	public void OnClickRightArrowButton ()
	{
		NextPage ();
	}

	/// <summary>
	/// The callback runs before the list destroys its own GameObject.
	/// </summary>
	public void OnClickCloseButton ()
	{
		if (onClickCloseButton != null) {
			onClickCloseButton ();
		}

		Destroy (gameObject);
	}

	#endregion
}
