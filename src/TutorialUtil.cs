/*
 * Holds the tutorial's progress codes, the ids of its story segments and the scripted dialogue for
 * each segment. IsCompleteTutorial reads the stored progress value and compares it with the
 * COMPLETED code. GetTutorialStoryScenes turns a story id into an ordered list of scene models
 * built by StoryUtil.CreateStorySeneModel. Character lines pass a display name from StringDef with
 * the values 1 and 1, while narration lines pass null with 0 and 2. Both methods are static and
 * keep no state between calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialUtil
{
	public const int TUTORIAL_QUEST_MAP_ID = 9901;
	public const int TUTORIAL_QUEST_MAP_ID2 = 9902;

	// チュートリアル進行状況
	public enum TUTORIAL_STATUS
	{
		/// <summary>
		/// Stage codes rise in steps of 10, but IsCompleteTutorial only tests whether the stored
		/// value reaches COMPLETED.
		/// </summary>
		NONE = 0,
		TEMP_REGISTER_FINISHED = 10,
		FIRST_QUEST_FINISHED = 20,
		INSECT_FEED_FINISHED = 30,
		INSECT_EVOLVE_FINISHED = 40,
		SECOND_QUEST_FINISHED = 50,
		LABO_LEVELUP_FINISHED = 60,
		GACHA_FINISHED = 70,
		/// <summary>
		/// Sits well above every stage code, so no intermediate stage counts as complete.
		/// </summary>
		COMPLETED = 999,
	}

	// チュートリアルストーリー内容
	public enum TUTORIAL_STORY_ID
	{
		//【初回】
		INTRODUCTION = 10,

		//【初回】
		HOME_EXPLANATION = 20,

		//【フレームチュートリアル】
		FIRST_QUEST = 30,

		//【フレームチュートリアル】
		FIRST_QUEST2 = 40,

		//【初回】
		FIRST_QUEST_FINISHED = 50,

		//【フレームチュートリアル】
		HOME_FIRST_QUEST_FINISHED = 60,

		//【フレームチュートリアル】
		FEED_EXPLANATION = 70,

		//【初回】
		FEED_FINISHED = 80,

		//【初回】
		EVOLVE_FINISHED = 90,

		//【フレームチュートリアル】
		HOME_EVOLVE_FINISHED = 100,

		//【フレームチュートリアル】
		SECOND_QUEST = 110,

		//【初回】
		SECOND_QUEST_FINISHED = 120,

		//【フレームチュートリアル】
		HOME_SECOND_QUEST_FINISHED = 130,

		//【初回】
		SECOND_LABO = 140,

		//【初回】
		HOME_LABO_LEVEL_UP_FINISHED = 150,

		//【フレームチュートリアル】
		GACHA_EXPLANATION = 160,

		//【初回】
		GACHA_FINISHED = 170,

		//【フレームチュートリアル】
		HOME_GACHA_FINISHED = 180,

		//【初回】
		USER_NAME_REGISTERED = 190,

		//【フレームチュートリアル】
		MISSION_TUTORIAL = 1000,

		//【フレームチュートリアル】
		MISSION_REWARD_TUTORIAL = 1010,
	}

	//--------------------------------------------------

	//チュートリアルが完了しているかの確認
	public static bool IsCompleteTutorial()
	{
		// The stored value is a plain int and may hold numbers with no matching member; only its
		// size matters here.
		int tutorialStatus = UserPrefsManager.GetTutorialStatus();
		// Uses >= rather than ==, so any value of 999 or more counts as complete; for example 70
		// (GACHA_FINISHED) gives false and 999 gives true.
		return (int)TUTORIAL_STATUS.COMPLETED <= tutorialStatus;
	}

	//チュートリアルストーリー作成
	public static List<StorySceneModel> GetTutorialStoryScenes(TUTORIAL_STORY_ID tutorialStoryId)
	{
		// A new list is built on every call. It stays empty for any id without a case below,
		// because the switch has no default branch.
		List<StorySceneModel> storySceneModels = new List<StorySceneModel>();

		// The character's name before it introduces itself; only the INTRODUCTION segment uses it.
		string personUnknownName = StringDef.GetString(StringDef.TextId.PERSON_UNKNOWN_NAME);

		// The character's name in every later segment and in the introduction's final line.
		string personGuideName = StringDef.GetString(StringDef.TextId.PERSON_GUIDE_NAME);

		// Each case appends its scenes in the order the player sees them, then breaks.
		switch (tutorialStoryId)
		{
			// Thirteen scenes that mix narration with lines from the still-unnamed character.
			case TUTORIAL_STORY_ID.INTRODUCTION:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "虫が大好きな君。\n今日も街へ虫を探しに来ていた。", 2));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "いつもの場所で虫を探していると、見なれない人（？）がいた。", 2));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "その人（？）は君を見つけると、近づいて声をかけた───", 2));
				// First character line: it uses the unknown name and the values 1 and 1, unlike
				// the narration lines above.
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personUnknownName, "やあ、はじめまして。\n君も虫が好きなのかい？", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "君は反射的に思いっきりうなずいた。", 2));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personUnknownName, "ふふ、やっぱり！\n目をキラキラさせながら虫を探していたから、思わず話しかけちゃった。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personUnknownName, "この街は昔から自然がいっぱいで、虫がたくさんいるところなんだ！\nだけど最近、虫の数が少なくなってて...", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personUnknownName, "前みたいに虫がいっぱいすんでいる街を取りもどしたいんだ。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personUnknownName, "君みたいに虫が好きな人に、協力してほしい。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personUnknownName, "ぼくのこと、いっしょに手伝ってもらえないかな？", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "君はニッコリ笑って、「いいよ！」と答えた。", 2));
                // The character's name appears in red rich-text markup here, yet the speaker label
                // is still the unknown name.
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personUnknownName, "ありがとう！\nぼくの名前は<color=#ff4040>ワン吉</color>。", 1));
                // From this line on, the guide name is used, after the character has named itself.
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "さっそくやり方を説明するから、行ってみよう！", 1));
				break;

            // Five guide lines introducing the farm, ending with a prompt to go exploring.
            case TUTORIAL_STORY_ID.HOME_EXPLANATION:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ここは<color=#ff4040>ファーム</color>だよ！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫の卵があるのが見えるかな？\nここでは、僕が見つけた虫の卵を大切に育てているんだ。", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "もし、卵が<color=#ff4040>ふ化</color>しても、育てられるくらいの広さがあるんだよ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "この虫の卵たちは何の虫になるんだろうね？", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "さ、それじゃあ探索に行ってみよう！", 1));
				break;

			// Seven guide lines. The last asks the player to touch the flower mark, so the segment
			// ends on an instruction.
			case TUTORIAL_STORY_ID.FIRST_QUEST:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ここは花壇だよー！\nここで虫を探してみよう！\nだけどその前に！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫を捕まえたりつかんだりすると、虫にケガさせちゃうかもしれないよね！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "そこで！ぼくが開発したこの「<color=#ff4040>ネイチャーデバイス</color>」！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "このデバイスでは、虫を捕まえずに<color=#ff4040>スキャン</color>することで虫のデータを集めることができるんだ！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "早速やってみよう！\nまずは探索する<color=#ff4040>スポット</color>に行ってみよう！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "スポットは、<color=#ff4040>花・草・土とか、虫を探す場所</color>のことだよ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "<color=#ff4040>花のマーク</color>をタッチしてみて！", 1));
				break;

            // Two guide lines shown after entering a spot, ending with instructions to slide the
            // screen and touch an insect.
            case TUTORIAL_STORY_ID.FIRST_QUEST2:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "スポットに入れたね！\nここに虫がいるはずだよ！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "画面を<color=#ff4040>スライド</color>して虫を探してみよう！\n虫を見つけたらタッチしてみてね！", 1));
				break;

			// Five guide lines after the first scan, ending with a prompt to return to the farm.
			case TUTORIAL_STORY_ID.FIRST_QUEST_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ナイス！\n無事虫をスキャンできたね！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫をスキャンすると、虫のデータがたまっていくんだ。\nこうして虫のことをもっと知れるようになる。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "そうすることで、虫たちにしてあげられることが増えていくと思うんだ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ぼくが君にお願いしたいことは、<color=#ff4040>虫探しをしてデータを集めること</color>だよ。\nいっしょに探検してたくさんの虫を見つけようね！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "さ、一度ファームに戻ってみよう！", 1));
				break;

            // A single line that leads from the first quest into raising insects.
            case TUTORIAL_STORY_ID.HOME_FIRST_QUEST_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "そうだ！\nファームにいる虫を一緒に育ててみよう！", 1));
				break;

			// Two lines; the second points the player to the feed button, highlighted in red.
			case TUTORIAL_STORY_ID.FEED_EXPLANATION:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫は、えさをあげて成長させることができるんだ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "今回はふんぱつして大きなえさをあげよう！\n<color=#ff4040>えさボタン</color>を押して、えさあげてみて！", 1));
				break;

            // Four lines on level-ups, HP and evolution, ending with a prompt to evolve.
            case TUTORIAL_STORY_ID.FEED_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "うんうん！\nよろこんでえさを食べてくれたね。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫はレベルアップすると、<color=#ff4040>HP</color>がアップするよ！\nすると、虫を探索できる時間が増えるんだ。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "それとレベルがMAXになると、<color=#ff4040>進化</color>できるみたい。\n<color=#ff4040>素材アイテム</color>も必要みたいだけど、この虫に必要なものはもうゲットしてたはず。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "早速進化させてみようよ！", 1));
				break;

            // Seven scenes; one narration line sits among the guide lines.
            case TUTORIAL_STORY_ID.EVOLVE_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "おお、すごい！\n虫の姿が変わったよ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫はこうやって姿を変えながら成長していくんだね。\n成虫になったら、一体どんな姿になるのかな？", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ところで、君は本当に虫のことが好きなんだね。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "決めた！\n今育ててるぼくの虫たち、君にあずけるね！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "君なら、きっと虫たちのことを大切にしてくれると思うから。\nかれらのこと、よろしくね！", 1));
                // A narration scene inside a guide segment, so it passes null and the values 0 and
                // 2.
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "君はおおきくうなずいた。", 2));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "さあ、では次の探索にレッツゴー！", 1));
				break;

            // Repeats only the last line of EVOLVE_FINISHED, as a single scene.
            case TUTORIAL_STORY_ID.HOME_EVOLVE_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "さあ、では次の探索にレッツゴー！", 1));
				break;

            // Two lines about insects hiding, telling the player to touch leaves and stones too.
            case TUTORIAL_STORY_ID.SECOND_QUEST:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫は、てきに見つからないように、物にかくれたりするんだ。", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫の姿が見つからなかったら、<color=#ff4040>葉っぱとか石とかもタッチ</color>して探してみよう！", 1));
				break;

            // Three lines, ending with the lead-in to the lab.
            case TUTORIAL_STORY_ID.SECOND_QUEST_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "おお！飲み込みが早い！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫が隠れている場所は色々なものがあるから、注意して探してみよう！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "じゃあ、次はぼくの研究所を案内するよ\n行ってみよう！", 1));
				break;

            // Two lines; the second names the lab button.
            case TUTORIAL_STORY_ID.HOME_SECOND_QUEST_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "探索お疲れ様！\nじゃ、研究所に行ってみよう！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "研究所へは、<color=#ff4040>研究所ボタン</color>から行けるよ！", 1));
				break;

			// Three lines introducing the lab and asking the player to transfer collected data.
			case TUTORIAL_STORY_ID.SECOND_LABO:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ようこそ！\nここがぼくの研究所だよ！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "探索で集めた虫のデータはここで転送できるんだ！\n研究所にデータが貯まると、情報が蓄積されて研究所がパワーアップするよ！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "じゃあ、早速集めた虫のデータを転送してみて！", 1));
				break;

            // One line announcing that the egg button can now be pressed.
            case TUTORIAL_STORY_ID.HOME_LABO_LEVEL_UP_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "<color=#ff4040>卵ボタン</color>が押せるようになったよ！\n虫の卵をゲットしてみよう！", 1));
                break;

            // Six lines covering eggs, the once-a-day limit, store purchase and the ticket handed
            // out here.
            case TUTORIAL_STORY_ID.GACHA_EXPLANATION:
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ここでは、<color=#ff4040>新しい虫の卵</color>をゲットできるよ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "卵はぼくの仲間におねがいして探してもらうんだ。\n大変な作業だから、<color=#ff4040>1日1回</color>しかおねがいできないんだ。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "卵が見つかるまで時間が掛かるから、その間は<color=#ff4040>動画</color>を見て待っててね！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "特急で卵がほしい場合は、<color=#ff4040>ストアでの購入</color>もできるよ。", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "今回は特別に、特急で卵が手に入る<color=#ff4040>卵チケット</color>をあげるね！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "これを使って、虫の卵をゲットしてみよう！", 1));
				break;

            // Five lines. The last asks the player's name in the same text that
            // HOME_GACHA_FINISHED uses alone.
            case TUTORIAL_STORY_ID.GACHA_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "君の仲間に加わる、新しい虫の卵だよ！\n何の虫が生まれるか、たのしみだね！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ファームは3匹までしか育てられないから、それ以外の虫は屋内で育てているんだ。", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫の情報は、<color=#ff4040>虫をタッチ</color>することで見られるよ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "<color=#ff4040>入れ替え</color>で、ファームに出す虫を変えることもできるよ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "あ、そういえば君の名前を聞いてなかった！\n君の名前は？", 1));
				break;

            // A single scene identical to the final line of GACHA_FINISHED.
            case TUTORIAL_STORY_ID.HOME_GACHA_FINISHED:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "あ、そういえば君の名前を聞いてなかった！\n君の名前は？", 1));
				break;

            // Seven scenes: one guide line, then six narration lines highlighted in yellow instead
            // of the guide's red.
            case TUTORIAL_STORY_ID.USER_NAME_REGISTERED:
                // The text holds the literal token <USER_NAME>, and nothing in this method
                // replaces it with the player's name.
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ありがとう、<USER_NAME>！\nこれからもよろしくね！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "君の虫探しの冒険が始まった───\n\n虫をたくさん見つけて、たくさん育てよう！", 2));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "ファームの「<color=#ffff00>探索ボタン</color>」から出かけられます。", 2));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "探索に行くには「<color=#ffff00>スタミナ</color>」が必要です。\nスタミナは探索のたびに<color=#ffff00>1つ</color>消費します。", 2));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "ファーム右上の<color=#ffff00>虫めがね</color>の数が、現在のスタミナです。\nスタミナは時間経過で回復します。", 2));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "<color=#ffff00>ファームにいる3匹の虫</color>は、一緒に探索に行きます。\n連れて行く虫で<color=#ffff00>探索時間</color>が変わります。", 2));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "連れて行く虫も色々と工夫しながら、虫探しを楽しみましょう！", 2));
				break;

			// Ten scenes introducing missions, two of them narration; the first two lines contain
			// the user name token.
			case TUTORIAL_STORY_ID.MISSION_TUTORIAL:
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "やあ、<USER_NAME>！\n\n調子はどうかな？", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "実は今日は<USER_NAME>に相談があるんだ。", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "君は何の相談か聞き返してみた。", 2));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "虫の研究をしているぼくに、いろんな人からおねがいが来るんだけど、僕ではかなえてあげられないことが多くて…", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ぼくのかわりにおねがいをうけてほしいんだ。\n\nお願いできるかな？", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 0, null, "君は「いいよ！」と答えた。", 2));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ありがとう！\n\nおねがいしたいことは、<color=#ff4040>ミッション</color>として、ここに貼っておくね。", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ミッションを達成したら、<color=#ff4040>ミッションpt</color>をお礼にあげるね。\nこれはアイテムとかに交換できるポイントだよ。", 1));
                // Tells the player that missions change daily and that points must be claimed the
                // same day.
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "ミッションは<color=#ff4040>日がわり</color>で交換するから、達成したもののptは<color=#ff4040>その日のうちに受け取ってね！</color>", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "交換できる内容も紹介するね！\n\n右下にある、<color=#ff4040>ポイント交換</color>のボタンを押してみて！", 1));
				break;

			// Four guide lines shown on the point exchange list.
			case TUTORIAL_STORY_ID.MISSION_REWARD_TUTORIAL:
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "これが、<color=#ff4040>ポイント交換</color>できるリストだよ！", 1));
                storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "なんと、<color=#ff4040>新しい虫の卵を解放</color>することもできるんだ！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "頑張ってポイントを集めれば、いろんな虫を育てることができるようになるね！", 1));
				storySceneModels.Add(StoryUtil.CreateStorySeneModel(0, null, 1, personGuideName, "なかなか難しいおねがいもあると思うけど、よろしくね！", 1));
				break;
		} //end switch (tutorialStoryId)
		// Returns the list even when it is empty, never null.
		return storySceneModels;
	}

} //end TutorialUtil
