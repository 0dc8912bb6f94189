// Jobs: the debug dialog's nine server calls through its buttons, reflection and close;
// the level-max button of the insect info view.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("game")]
public class DebugTests
{
	/// <summary>
	/// The dialog is an instantiated clone under homeField, and every path in these tests is built
	/// on this one.
	/// </summary>
	const string Dialog = "HomeRoot/homeField/DebugDialog(Clone)";

	static void OpenDialog()
	{
		Play.Send("HomeRoot/homeField", "OnClickDebugButton");
		Assert.NotNull(Play.Find(Dialog));
	}

	/// <summary>Types the values into the fields, taps the button and checks the fields were cleared.</summary>
	static void Tap(string button, params (string field, string value)[] fields)
	{
		foreach (var (field, value) in fields) Play.Get<InputField>(Dialog + "/" + field).text = value;
		Play.Send(Dialog, button);
		// With no fields given, as for the reset and dictionary buttons, both loops are empty and
		// only the button is sent.
		foreach (var (field, _) in fields) Assert.Equal("", Play.Get<InputField>(Dialog + "/" + field).text);
	}

	[Fact]
	public void EachButtonSendsItsFieldsClearsThemAndChangesTheServerState()
	{
		GameServer.PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		OpenDialog();
		// Before any tap, the add-insect help text must already list the 成虫=5 entry.
		Assert.Contains("成虫=5", Play.Text(Dialog + "/addUserInsectParamDescriptionText"));
		Tap("OnClickAddLaboExpButton", ("addLaboExpInputField", "120"));
		Tap("OnClickUpdateLaboLevelButton", ("updateLaboLevelInputField", "3"));
		// The level is set on the first insect of the player's deck, whose id is typed in as text.
		Tap("OnClickUpdateUserInsectLevelButton", ("updateUserInsectLevelIdInputField", p.Deck[0].ToString()), ("updateUserInsectLevelInputField", "4"));
		Tap("OnClickAddUserInsectButton", ("addUserInsectIdInputField", "6"), ("addUserInsectGrowthInputField", "5"), ("addUserInsectSexInputField", "2"));
		Tap("OnClickAddItemButton", ("addItemIdInputField", "302"), ("addItemNumInputField", "4"));
		Tap("OnClickAddMissionPointButton", ("addMissionPointInputField", "40"));
		// The player's state is read under the server's lock, as every server check in this file
		// does.
		lock (Play.Server.Lock)
		{
			Assert.Equal((120, 3), (p.LaboStatus.havingExp, p.User.level));
			Assert.Equal(4, p.Insects.First(x => x.id == p.Deck[0]).level);
			Assert.Contains(p.Insects, x => x.insectId == 6 && x.growth == 5 && x.sex == 2);
			Assert.Equal(4, p.Items[302]);
			Assert.Equal(40, p.MissionStatus.point);
		}
		Tap("OnClickResetMissionInfoButton");
		Tap("OnClickOpenAllDictionaryButton");
		lock (Play.Server.Lock)
		{
			Assert.Equal(0, p.MissionStatus.point);
			// Opening the whole dictionary gives one entry per seed insect, each with
			// femaleGrowths equal to that insect's growths. Closing it below must empty it again.
			Assert.Equal(Play.Server.Seed.insects.Count, p.Dictionary.Count);
			Assert.All(Play.Server.Seed.insects, s => Assert.Equal(s.growths, p.Dictionary[s.id].femaleGrowths));
		}
		Tap("OnClickCloseAllDictionaryButton");
		lock (Play.Server.Lock) Assert.Empty(p.Dictionary);

		Play.Send(Dialog, "OnClickCloseButton");
		Assert.Null(Play.Find(Dialog));
		OpenDialog();
		Play.Send(Dialog, "OnClickReflectionButton");
		// Reflection leaves the dialog and comes back to Home. The test waits until the dialog is
		// gone and the level text exists, waits one more second, and then expects the level 3 set
		// earlier.
		Play.Until(() => Play.Find(Dialog) == null && Play.Find("HomeRoot/homeField/userLevelText") != null, "Home again");
		Play.Wait(1f);
		Assert.Equal("3", Play.Text("HomeRoot/homeField/userLevelText"));
		Play.NoExceptions();
	}

	[Fact]
	public void EmptyFieldsSendNothingAndARefusedValueStaysWithARetry()
	{
		GameServer.PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		OpenDialog();
		Play.Get<InputField>(Dialog + "/addItemIdInputField").text = "302";
		Play.Send(Dialog, "OnClickAddItemButton");
		// With only the item id filled and no count, and with an empty exp field, neither button
		// reaches the server, and the typed id is kept.
		Play.Send(Dialog, "OnClickAddLaboExpButton");
		lock (Play.Server.Lock) Assert.Equal((false, 0), (p.Items.ContainsKey(302), p.LaboStatus.havingExp));
		Assert.Equal("302", Play.Get<InputField>(Dialog + "/addItemIdInputField").text);

		// 99 is outside the range the refusal message names, so a confirm dialog appears, the
		// field keeps 99, and the user level stays 1.
		Play.Get<InputField>(Dialog + "/updateLaboLevelInputField").text = "99";
		Play.Send(Dialog, "OnClickUpdateLaboLevelButton");
		Assert.Contains("レベルは1から6です。", Play.Text("ConfirmDialog/messageText"));
		Assert.Equal("99", Play.Get<InputField>(Dialog + "/updateLaboLevelInputField").text);
		lock (Play.Server.Lock) Assert.Equal(1, p.User.level);
	}

	[Fact]
	public void LevelMaxButtonRaisesTheInsectToItsGrowthsMaximum()
	{
		GameServer.PlayerState p = Play.NewPlayer();
		Play.Boot("Home");
		Play.Send("HomeRoot/homeField/homeInsectsObj/HomeInsect(Clone)", "OnClickInsect");
		Play.Until(() => Play.Find("UserInsectInfoView") != null, "the insect detail");
		Play.Send("UserInsectInfoView", "OnClickLevelMaxButton");
		Assert.Equal("Lv MAX", Play.Text("UserInsectInfoView/levelText"));
		// The detail view shows Lv MAX while the server records level 5 for the deck's first
		// insect.
		lock (Play.Server.Lock) Assert.Equal(5, p.Insects.First(x => x.id == p.Deck[0]).level);
		Play.NoExceptions();
	}
}
