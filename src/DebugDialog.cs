/*
 * Sends debug API requests that change the player's data on the server: lab experience and level,
 * a user insect's level, new insects, items, mission points, mission progress reset, and opening
 * or closing the whole dictionary. Each OnClick handler reads its input fields and returns without
 * a request if any is empty. Otherwise it parses the text as integers and calls the matching
 * Request method, which builds the API model and sends it through NetworkManager. CommonColider is
 * enabled while a request is outstanding, and a failed request can be retried from a dialog.
 * Initialize fills the legend for the numeric growth and sex codes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugDialog : Dialog
{
    [SerializeField]
    private InputField addLaboExpInputField;

    [SerializeField]
    private InputField updateLaboLevelInputField;

    [SerializeField]
    private InputField updateUserInsectLevelIdInputField;

    [SerializeField]
    private InputField updateUserInsectLevelInputField;

    [SerializeField]
    private InputField addUserInsectIdInputField;

    [SerializeField]
    private InputField addUserInsectGrowthInputField;

    [SerializeField]
    private InputField addUserInsectSexInputField;

    /// <summary>
    /// Legend filled by Initialize so the numeric growth and sex codes typed into the add-insect
    /// fields can be looked up.
    /// </summary>
    [SerializeField]
    private Text addUserInsectParamDescriptionText;

    [SerializeField]
    private InputField addItemIdInputField;

    [SerializeField]
    private InputField addItemNumInputField;

    [SerializeField]
    private InputField addMissionPointInputField;

    void Start () {
    }

    /// <summary>
    /// Builds one legend line of five entries "name=1" to "name=5" for growth codes and a second
    /// line of two entries for sex codes 1 and 2, using InsectUtil for the names. Typed values are
    /// sent unchecked, so this legend is the guide to the codes.
    /// </summary>
    public void Initialize()
    {
        var growthStrings = new List<string>();
        for (int i=0; i<5; i++) {
            int growth = i+1;
            growthStrings.Add(InsectUtil.GetGrowthString(growth) + "="+growth);
        }
        var sexStrings = new List<string>();
        for (int i=0; i<2; i++) {
            int sex = i+1;
            sexStrings.Add(InsectUtil.GetSexString(sex) + "="+sex);
        }
        addUserInsectParamDescriptionText.text = "<成長段階> " + string.Join(",", growthStrings.ToArray()) + "\n" + "<性別> " + string.Join(",", sexStrings.ToArray());
    }

    /// <summary>
    /// ラボ経験値追加をリクエストする
    /// </summary>
	private void RequestAddLaboExp(int exp) {
		// Each Request method below follows this pattern. Its callback checks the error code and,
		// on error, opens a retry dialog whose action calls the same method again with the same
		// arguments. Either way it turns CommonColider off. Methods with input fields clear them
		// only on success.
		var api = new DebugsAddLaboExpApiModel();
		var param = new DebugsAddLaboExpApiModel.Parameter();
        param.exp = exp;
		NetworkManager.I.Request<DebugsAddLaboExpApiModel.Parameter, DebugsAddLaboExpApiModel>(api.url, param, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				// A retry runs the whole method again, so CommonColider is switched on again for
				// the new request.
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestAddLaboExp(exp); }, null);
			} else {
                // Cleared only on success, so after a failure the typed value is still there to
                // retry or edit.
                addLaboExpInputField.text = string.Empty;
            }
            CommonColider.I.SetEnabled(false);
		});
        // Enabled after the request is issued and disabled in its callback, so it stays on while
        // the request is outstanding.
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// ラボレベル上昇をリクエストする
    /// </summary>
	private void RequestUpdateLaboLevel(int level) {
		var api = new DebugsUpdateLaboLevelApiModel();
		var param = new DebugsUpdateLaboLevelApiModel.Parameter();
        param.level = level;
		NetworkManager.I.Request<DebugsUpdateLaboLevelApiModel.Parameter, DebugsUpdateLaboLevelApiModel>(api.url, param, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestUpdateLaboLevel(level); }, null);
			} else {
                updateLaboLevelInputField.text = string.Empty;
            }
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// ユーザー昆虫のレベル上昇をリクエストする
    /// </summary>
	private void RequestUpdateUserInsectLevel(int userInsectId, int level) {
		var api = new DebugsUpdateUserInsectLevelApiModel();
		var param = new DebugsUpdateUserInsectLevelApiModel.Parameter();
        param.userInsectId = userInsectId;
        param.level = level;
		NetworkManager.I.Request<DebugsUpdateUserInsectLevelApiModel.Parameter, DebugsUpdateUserInsectLevelApiModel>(api.url, param, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestUpdateUserInsectLevel(userInsectId, level); }, null);
			} else {
                // Both fields are cleared together because the request is only sent when both are
                // filled.
                updateUserInsectLevelIdInputField.text = string.Empty;
                updateUserInsectLevelInputField.text = string.Empty;
            }
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// 図鑑全開放をリクエストする
    /// </summary>
	private void RequestOpenAllDictionary() {
		var api = new DebugsOpenAllDictionaryApiModel();
		// No parameter object is sent, so this uses the Request overload with only the response
		// type. There is no input field to clear on success.
		NetworkManager.I.Request<DebugsOpenAllDictionaryApiModel>(api.url, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestOpenAllDictionary(); }, null);
			}
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// 図鑑全オープン状態の解除をリクエストする
    /// </summary>
	private void RequestCloseAllDictionary() {
		var api = new DebugsCloseAllDictionaryApiModel();
		NetworkManager.I.Request<DebugsCloseAllDictionaryApiModel>(api.url, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestCloseAllDictionary(); }, null);
			}
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// ユーザー昆虫追加をリクエストする
    /// </summary>
	private void RequestAddUserInsect(int insectId, int growth, int sex) {
		var api = new DebugsAddUserInsectApiModel();
		var param = new DebugsAddUserInsectApiModel.Parameter();
        param.insectId = insectId;
        param.growth = growth;
        param.sex = sex;
		NetworkManager.I.Request<DebugsAddUserInsectApiModel.Parameter, DebugsAddUserInsectApiModel>(api.url, param, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestAddUserInsect(insectId, growth, sex); }, null);
			} else {
                // All three add-insect fields are cleared only after the server reports success.
                addUserInsectIdInputField.text = string.Empty;
                addUserInsectGrowthInputField.text = string.Empty;
                addUserInsectSexInputField.text = string.Empty;
            }
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// アイテム追加をリクエストする
    /// </summary>
	private void RequestAddItem(int itemId, int num) {
		var api = new DebugsAddUserItemApiModel();
		var param = new DebugsAddUserItemApiModel.Parameter();
        param.itemId = itemId;
        param.num = num;
		NetworkManager.I.Request<DebugsAddUserItemApiModel.Parameter, DebugsAddUserItemApiModel>(api.url, param, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestAddItem(itemId, num); }, null);
			} else {
                addItemIdInputField.text = string.Empty;
                addItemNumInputField.text = string.Empty;
            }
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// ミッションポイント追加をリクエストする
    /// </summary>
	private void RequestAddMissionPoint(int point) {
		var api = new DebugsAddMissionPointApiModel();
		var param = new DebugsAddMissionPointApiModel.Parameter();
        param.point = point;
		NetworkManager.I.Request<DebugsAddMissionPointApiModel.Parameter, DebugsAddMissionPointApiModel>(api.url, param, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestAddMissionPoint(point); }, null);
			} else {
                addMissionPointInputField.text = string.Empty;
            }
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    /// <summary>
    /// ミッション進行状態リセットをリクエストする
    /// </summary>
	private void RequestResetMissionInfo() {
		var api = new DebugsResetMissionInfoApiModel();
		// Like the dictionary requests, this sends no parameters and clears nothing on success.
		NetworkManager.I.Request<DebugsResetMissionInfoApiModel>(api.url, ret => {
			var errorType = NetworkUtil.CheckErrorCode(ret.error.errorCode);
			if (errorType != NetworkUtil.ErrorType.SUCCESS) {
				NetworkUtil.OpenRetryDialog(ret.error.errorString, this.transform, ()=>{ this.RequestResetMissionInfo(); }, null);
			}
            CommonColider.I.SetEnabled(false);
		});
        CommonColider.I.SetEnabled(true);
	}

    public void OnClickCloseButton()
    {
        this.CloseDialog();
    }

    public void OnClickReflectionButton()
    {
        CommonUIUtil.ChangeScene("Home");
    }

    public void OnClickAddLaboExpButton()
    {
        string value = addLaboExpInputField.text;
        // An empty field makes the button do nothing. Otherwise the text goes straight to
        // int.Parse, so the field is assumed to hold an integer.
        if (string.IsNullOrEmpty(value)) return;
        RequestAddLaboExp(int.Parse(value));
    }

    public void OnClickUpdateLaboLevelButton()
    {
        string value = updateLaboLevelInputField.text;
        if (string.IsNullOrEmpty(value)) return;
        RequestUpdateLaboLevel(int.Parse(value));
    }

    public void OnClickUpdateUserInsectLevelButton()
    {
        string userInsectId = updateUserInsectLevelIdInputField.text;
        string level = updateUserInsectLevelInputField.text;
        // Both the id and the level must be filled in, or no request is sent.
        if (string.IsNullOrEmpty(userInsectId) || string.IsNullOrEmpty(level)) return;
        RequestUpdateUserInsectLevel(int.Parse(userInsectId), int.Parse(level));
    }

    public void OnClickAddUserInsectButton()
    {
        string insectId = addUserInsectIdInputField.text;
        string growth = addUserInsectGrowthInputField.text;
        string sex = addUserInsectSexInputField.text;
        // All three fields must be filled. Growth and sex are the codes listed in the legend text.
        if (string.IsNullOrEmpty(insectId) || string.IsNullOrEmpty(growth) || string.IsNullOrEmpty(sex)) return;
        RequestAddUserInsect(int.Parse(insectId), int.Parse(growth), int.Parse(sex));
    }

    public void OnClickAddItemButton()
    {
        string itemId = addItemIdInputField.text;
        string num = addItemNumInputField.text;
        if (string.IsNullOrEmpty(itemId) || string.IsNullOrEmpty(num)) return;
        RequestAddItem(int.Parse(itemId), int.Parse(num));
    }

    public void OnClickAddMissionPointButton()
    {
        string missionPoint = addMissionPointInputField.text;
        if (string.IsNullOrEmpty(missionPoint))  return;
        RequestAddMissionPoint(int.Parse(missionPoint));
    }

    public void OnClickResetMissionInfoButton()
    {
        // Needs no input, so every click sends a request.
        RequestResetMissionInfo();
    }

    public void OnClickOpenAllDictionaryButton()
    {
        RequestOpenAllDictionary();
    }

    public void OnClickCloseAllDictionaryButton()
    {
        RequestCloseAllDictionary();
    }
}
