/*
 * Builds story scene models, picks a random tip line for the story teller, and loads teller and
 * balloon sprites by id. Tip lines may contain a <USER_NAME> token, which is returned unreplaced.
 */
using System;
using UnityEngine;

public class StoryUtil {

	public static StorySceneModel CreateStorySeneModel(int leftImageId, string leftImageName, int rightImageId, string rightImageName, string message, int baloonType) {
		// Copies each argument into a new model without checking any of them.
		StorySceneModel storySceneModel = new StorySceneModel();
		storySceneModel.leftImageId = leftImageId;
		storySceneModel.leftImageName = leftImageName;
		storySceneModel.rightImageId = rightImageId;
		storySceneModel.rightImageName = rightImageName;
		storySceneModel.message = message;
		storySceneModel.baloonType = baloonType;
		return storySceneModel;
	}

	public static string GetTipsMessage() {
		// Integer Range(1, 11) excludes 11, so each of the ten cases comes up one time in ten.
		switch(UnityEngine.Random.Range(1, 11)) {
			case 1:
				return "ここは研究所だよ。\n集めたデータを転送できるよ！";
			case 2:
				return "やあ、<USER_NAME>。\n虫探しは順調かな？";
			case 3:
				return "今日もお疲れ様。\n<USER_NAME>に手伝ってもらえて助かってるよ！";
			case 4:
				return "今日もありがとう！\n僕もせいいっぱい協力するからね！";
			case 5:
				return "育てている虫たちは探索に連れて行くとなつくみたいだね！";
			case 6:
				return "連れて行く虫たちのHPが多いと、長い時間探索できるみたい！";
			case 7:
				return "虫のサイズが大きくなると、HPが増えるよ！";
			case 8:
				return "<USER_NAME>は虫探ししてる時、楽しそうだよね！";
			case 9:
				return "同じ種類の虫でも、色やもようが違うものがいるんだって！";
			case 10:
				return "虫には、オスとメスで姿が違う種類のものもいるんだよ。";
		}
		return string.Empty;
	}

	public static Sprite GetTellerSprite(int tellerImageId) {
		// The id is appended directly, so id 3 loads Textures/Story/ic_story_teller_3.
		return Resources.Load<Sprite>("Textures/Story/ic_story_teller_" + tellerImageId);
	}

	public static Sprite GetBaloonSprite(int baloonType) {
		return Resources.Load<Sprite>("Textures/Story/bg_baloon_" + baloonType);
	}
}
