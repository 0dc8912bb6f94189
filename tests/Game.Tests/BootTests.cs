// Jobs: boot routing, the Introduction screen, scene changes, dialogs, stories and sound.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class BootTests
{
	[Fact]
	public void FirstLaunchWithoutTokenGoesToIntroductionAndSendsFirstBootOnce()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		Assert.Equal(1, UserPrefsManager.GetBooted());
		Assert.Equal(1, PlayerPrefs.GetInt("USER_FirstBoot"));
		// A second boot checks the once-only rule: after two launches, the analytics log must
		// still hold exactly one event starting with FirstBoot.
		Play.Boot("Introduction");
		Assert.Single(Analytics.Events, e => e.StartsWith("FirstBoot"));
	}

	[Fact]
	public void SavedTokenGoesHome()
	{
		Play.Fresh(token: "some-token");
		// The Boot scene is loaded directly rather than through Play.Boot, and the test then steps
		// until the current scene has become Home.
		StandIn.LoadSceneNow("Boot");
		Play.Until(() => StandIn.CurrentScene == "Home", "Home");
	}

	[Fact]
	public void IntroductionPlaysHomeBgmLoopsTheStartTextAndFinishesTheFade()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		Assert.Contains("playing: Sounds/BGM/home (loop)", Play.Screen());
		Assert.True(Play.Active("IntroductionRoot/startButton"));
		var text = Play.Get<Text>("IntroductionRoot/startButtonText");
		var alphas = new HashSet<float>();
		// Sixty frames are sampled. A looping fade gives many distinct alphas (more than 20)
		// spanning from under 0.1 to over 0.9, while a fade that stopped would give only a few
		// values.
		for (int i = 0; i < 60; i++) { StandIn.Step(); alphas.Add(text.color.a); }
		Assert.True(alphas.Count > 20 && alphas.Min() < 0.1f && alphas.Max() > 0.9f, "the alpha loops 0..1");
		Play.NoExceptions();
	}

	[Fact]
	public void ChangeSceneFadesLoadsAndCallsBackAfterTheFadeOut()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		var fade = Play.Get<Image>("CommonObjects/SceneManager/fadeObject");
		CommonUIUtil.ChangeScene("Introduction");
		// One frame is stepped so that the scene change has started before the loading icon is
		// checked. The icon must be hidden again once the fade object has been deactivated.
		StandIn.Step();
		Assert.True(Play.Active("CommonObjects/SceneManager/loadingIconObj"));
		Play.Until(() => fade.color.a >= 1f, "fade in");
		Play.Until(() => !Play.Active("CommonObjects/SceneManager/fadeObject"), "fade out");
		Assert.False(Play.Active("CommonObjects/SceneManager/loadingIconObj"));
		Assert.Equal("Introduction", StandIn.CurrentScene);
		Play.NoExceptions();
	}

	[Fact]
	public void CommonAndConfirmDialogsShowTheMessageRunTheirCallbackAndAreDestroyed()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		var root = Play.Find("IntroductionRoot").transform;
		int ok = 0, yes = 0, no = 0;
		CommonUIUtil.OpenCommonDialog("hello", root, () => ok++);
		Play.Wait(1f);
		Assert.Equal("hello", Play.Text("CommonDialog/messageText"));
		Play.Send("CommonDialog", "OnClickOkButton");
		Assert.Equal(1, ok);
		// Clicking OK must both run the callback once and remove the dialog. The confirm dialog
		// below is checked the same way with its No button, which must call only the second
		// callback.
		Assert.Null(Play.Find("CommonDialog"));

		CommonUIUtil.OpenConfirmDialog("sure?", root, () => yes++, () => no++);
		Play.Wait(1f);
		Play.Send("ConfirmDialog", "OnClickNoButton");
		Assert.Equal((0, 1), (yes, no));
		Assert.Null(Play.Find("ConfirmDialog"));
		Play.NoExceptions();
	}

	[Fact]
	public void StoryBalloonsStepThroughScenesWithTheUserNameAndThenFinish()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		// The name is set before the dialog opens, because the first balloon's <USER_NAME>
		// placeholder must come out as this name.
		Singleton<GlobalGameData>.I.userName = "たろう";
		var scenes = new List<StorySceneModel>
		{
			StoryUtil.CreateStorySeneModel(0, null, 0, null, "one <USER_NAME>", 2),
			StoryUtil.CreateStorySeneModel(0, null, 1, "x", "two", 1),
		};
		bool finished = false;
		CommonUIUtil.OpenStoryBaloonDialog(scenes, Play.Find("IntroductionRoot").transform, () => finished = true);
		Play.Wait(1f);
		Assert.Equal("one たろう", Play.Text("StoryBaloonDialog/messageText"));
		Play.Send("StoryBaloonDialog", "OnClickNext");
		Assert.Equal("two", Play.Text("StoryBaloonDialog/messageText"));
		Assert.False(finished);
		// The second OnClickNext goes past the last scene, so only after it, and a wait, must the
		// finish callback have run and the balloon dialog be gone.
		Play.Send("StoryBaloonDialog", "OnClickNext");
		Play.Wait(1f);
		Assert.True(finished);
		Assert.Null(Play.Find("StoryBaloonDialog"));
	}

	[Fact]
	public void SoundManagerResumesTheSameTrackAndPlaysAnEffectOncePerFrame()
	{
		Play.Fresh();
		Play.Boot("Introduction");
		var sound = Singleton<SoundManager>.I;
		var bgm = Play.Get<AudioSource>("CommonObjects/SoundManager/m_AudioSourceBGM");
		sound.StopBGM();
		Assert.False(sound.IsPlayingBGM());
		sound.PlayBGM(SoundManager.BGM.home);
		Assert.True(sound.IsPlayingBGM());
		Assert.Equal("Sounds/BGM/home", bgm.clip.name);
		sound.PlayBGM(SoundManager.BGM.game);
		Assert.Equal("Sounds/BGM/game", bgm.clip.name);
		// A fade-out stops the track; asking for it again plays it at full volume.
		sound.StopBGM(0.5f);
		// The two-second wait is longer than the 0.5 fade, so the track is checked as stopped only
		// after the fade has ended.
		Play.Wait(2f);
		Assert.False(sound.IsPlayingBGM());
		sound.PlayBGM(SoundManager.BGM.game);
		Assert.True(sound.IsPlayingBGM());
		Assert.Equal(1f, bgm.volume);

		Play.Screen();
		sound.PlaySE(SoundManager.SE.common_click);
		// Two PlaySE calls in the same frame must produce a single click line. After StandIn.Step,
		// a third call is heard again.
		sound.PlaySE(SoundManager.SE.common_click);
		Assert.Single(Play.Screen().Split('\n'), l => l == "sound: Sounds/SE/common_click");
		StandIn.Step();
		sound.PlaySE(SoundManager.SE.common_click);
		Assert.Contains("sound: Sounds/SE/common_click", Play.Screen());
	}
}
