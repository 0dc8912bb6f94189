/*
 * Lists owned insects in a scroll content, one prefab row per model in list order, and forwards
 * each row's detail and change taps to the dialog's own callbacks. The isChangeDeck flag is passed
 * to every row and decides whether the rows offer the change button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserInsectListDialog : Dialog {
	[SerializeField] 
	private GameObject contentObj;
	
	List<UserInsectListItem> userInsectListItems = new List<UserInsectListItem>();
    private List<UserInsectModel> userInsectModels;
    private bool isChangeDeck;
    public System.Action<UserInsectModel> onClickDetailButton;
    public System.Action<UserInsectModel> onClickChangeButton;
    
    private void Start() {
    }

    public void Initialize(List<UserInsectModel> userInsectModels, bool isChangeDeck) {
        this.userInsectModels = userInsectModels;
        this.isChangeDeck = isChangeDeck;
        CreateUserInsectListItems();
    }

    private void CreateUserInsectListItems() {
    	RectTransform rectTransform = contentObj.GetComponent<RectTransform>();
    	// Puts the content back at y -800 before the rows are added, so the list opens at a fixed
    	// scroll position.
    	rectTransform.localPosition = new Vector3(0, -800f, 0);

        int index = 0;
        foreach (UserInsectModel userInsectModel in userInsectModels) {
            UserInsectListItem userInsectListItem = CreateUserInsectListItem(index, userInsectModel);
            userInsectListItems.Add(userInsectListItem);
            index++;
        }
    }

    private UserInsectListItem CreateUserInsectListItem(int index, UserInsectModel userInsectModel) {
        UserInsectListItem userInsectListItem = ObjectUtil.CreateObjectFromPath<UserInsectListItem>("Prefabs/Home/UserInsectListItem", contentObj.transform);
        // The row's delegates wrap the dialog's callbacks rather than copy them, so the callbacks
        // are read at tap time and can still be assigned after the rows are built.
        userInsectListItem.Initialize(userInsectModel, isChangeDeck);
        userInsectListItem.onClickDetailButton = delegate (UserInsectModel model) {
            if (onClickDetailButton != null) {
                onClickDetailButton(model);
            }
        };
        userInsectListItem.onClickChangeButton = delegate(UserInsectModel model) {
            if (onClickChangeButton != null) {
                onClickChangeButton(model);
            }
        };
        
        return userInsectListItem;
    }

    public void OnClickCloseButton() {
        CloseDialog();
    }
}
