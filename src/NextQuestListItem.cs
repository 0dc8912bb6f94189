/*
 * Shows a next-quest row whose text is the localized description filled with the map's level.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextQuestListItem : MonoBehaviour {

	[SerializeField]
	private Text descriptionText;

	public NextQuestMapModel nextQuestMapModel;

	void Start() {
		
	}

	public void Initialize(NextQuestMapModel nextQuestMapModel) {
		this.nextQuestMapModel = nextQuestMapModel;
		// The level is inserted into the localized format string at its first placeholder.
		descriptionText.text = string.Format(StringDef.GetString(StringDef.TextId.MESSAGE_NEXT_QUEST_DESCRIPTION), nextQuestMapModel.level);
	}
}
