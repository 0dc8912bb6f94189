// The whole first-run path, from first launch to a registered name, through the game's
// own reactions to taps.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit runs tests that share the "game" collection one at a time, never in parallel with each
/// other.
/// </summary>
[Collection("game")]
public class TutorialTests
{
	/// <summary>Taps through every story balloon on screen, and waits for the next scene or step.</summary>
	static void ReadStories(float settle = 3f)
	{
		Play.Stories();
		Play.Wait(settle);
	}

	/// <summary>
	/// Captures one insect from a Game scene whose map spot has already been tapped, then follows
	/// the results back to Home and reads Home's stories. Both quests end through this same
	/// sequence.
	/// </summary>
	static void Catch()
	{
		ReadStories(1f);
		Play.Send("GameInsect", "OnClickInsect");
		Play.Wait(1f);
		Play.Send("GameInsectDialog", "OnClickOkButton");
		ReadStories(1f);
		// Both conditions must hold: the result screen has to exist and be active before its OK
		// button is sent.
		Play.Until(() => Play.Find("gameResultUi") != null && Play.Active("gameResultUi"), "the results");
		Play.Wait(2f);
		Play.Send("gameResultUi", "OnClickOkButton");
		Play.Until(() => StandIn.CurrentScene == "Home", "Home");
		Play.Wait(3f);
		ReadStories();
	}

	[Fact]
	public void FirstLaunchPlaysThroughToARegisteredName()
	{
		// Tutorial status is checked after each stage as 10, 20, 30 and so on up to 70, then 999
		// once the name is registered.
		Play.Fresh();
		Play.Boot("Introduction");
		Play.Send("IntroductionRoot", "OnClickRegisterButton");
		ReadStories();
		Assert.Equal(10, UserPrefsManager.GetTutorialStatus());
		// The server-side player is looked up by the token saved on the device and kept, so the
		// final checks can read its completion flag and name.
		var player = Play.Server.FindByToken(UserPrefsManager.GetUserToken());
		Assert.NotNull(player);

		ReadStories();                                       // Home's story leads to quest 9901
		Play.Until(() => StandIn.CurrentScene == "Game", "quest 9901");
		ReadStories();
		Play.Send("MapSpotButton", "OnClickMapSpotButton");
		Play.Wait(2f);
		Catch();
		Assert.Equal(20, UserPrefsManager.GetTutorialStatus());

		ReadStories();                                       // feed the deck insect
		Play.Send("UserInsectInfoView", "OnClickFeedButton");
		Play.Send("FeedListItem", "OnClickFeedButton");
		Play.Wait(15f);
		ReadStories();
		Assert.Equal(30, UserPrefsManager.GetTutorialStatus());

		Play.Send("UserInsectInfoView", "OnClickEvolveButton"); // evolve it
		Play.Send("EvolveDialog", "OnClickEvolveButton");
		Play.Wait(10f);
		Play.Send("EvolveAnimationDialog", "OnClickOKButton");
		ReadStories();
		Assert.Equal(40, UserPrefsManager.GetTutorialStatus());

		Play.Until(() => StandIn.CurrentScene == "Game", "quest 9902");
		ReadStories();
		Play.Send("MapSpotButton", "OnClickMapSpotButton");
		Play.Wait(2f);
		// Quest 9902 adds an obstacle that has to be tapped before the capture can start.
		Play.Send("GameObstacleHideGroup", "OnClickObstacleButton");
		Play.Wait(2f);
		Catch();
		Assert.Equal(50, UserPrefsManager.GetTutorialStatus());

		ReadStories();                                       // the lab reaches level 2
		Play.Send("homeField", "OnClickLaboButton");
		Play.Until(() => StandIn.CurrentScene == "Labo", "Labo");
		ReadStories();
		Play.Send("laboField", "OnClickFillingButton");
		Play.Wait(10f);
		ReadStories();
		Assert.Equal(60, UserPrefsManager.GetTutorialStatus());
		Play.Send("laboField", "OnClickBackButton");
		Play.Until(() => StandIn.CurrentScene == "Home", "Home");
		ReadStories();

		Play.Send("homeField", "OnClickGachaButton");           // one ticket draw
		ReadStories(1f);
		Play.Send("GachaListItem", "OnClickTicketButton");
		Play.Wait(5f);
		Assert.Equal(70, UserPrefsManager.GetTutorialStatus());
		Play.Send("GachaResultDialog", "OnClickOKButton");
		ReadStories(1f);

		// The name is written straight into the input field so the dialog's OK handler reads it.
		// The same string is compared against the server record below.
		Play.Get<InputField>("UserNameRegisterDialog/userNameInputField").text = "たろう";
		Play.Send("UserNameRegisterDialog", "OnClickOkButton");
		ReadStories(4f);
		Assert.Equal(999, UserPrefsManager.GetTutorialStatus());
		Assert.True(player.TutorialCompleted);
		Assert.Equal("たろう", player.User.name);
		// Find is checked before Get, so the button is only fetched once it exists.
		Play.Until(() => Play.Find("homeField/exploreButton") != null && Play.Get<Button>("homeField/exploreButton").interactable, "Home with its menus");
		foreach (string button in new[] { "laboButton", "exploreButton", "gachaButton", "insectListButton" })
			Assert.True(Play.Get<Button>("homeField/" + button).interactable, button);
		// As the last step, the run must not have logged any exceptions anywhere along the path.
		Play.NoExceptions();
	}
}
