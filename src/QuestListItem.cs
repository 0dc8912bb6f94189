/*
 * One quest map row showing the map's icon and name; tapping its background hands the stored map
 * to onClickBg.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestListItem : MonoBehaviour {
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Text nameText;

    private QuestMapModel questMapModel;

    public System.Action<QuestMapModel> onClickBg;

    private void Start() {
    }

    public void Initialize(QuestMapModel questMapModel) {
        this.questMapModel = questMapModel;
        iconImage.sprite = QuestUtil.GetMapIconSprite(questMapModel.id);
        nameText.text = questMapModel.name;
    }

    public void OnClickBgButton() {
        // Nothing happens until the owning dialog assigns onClickBg.
        if (this.onClickBg != null) {
            this.onClickBg(this.questMapModel);
        }
    }
}
