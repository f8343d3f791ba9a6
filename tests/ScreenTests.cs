/*
 * Drives the login screen. An empty name shows the InvalidName message and keeps the screen, while
 * a real name is stored, saved into UserDocument.dat and opens the main menu.
 */
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void LoginRefusesAnEmptyNameThenSavesTheNameAndShowsTheMainMenu()
	{
		World.Reset();
		World.UI(typeof(LoginUIState), typeof(MainMenuUIState));
		var login = World.Current<LoginUIState>();
		Assert.NotNull(login);
		login.input.value = "";
		World.Tap(login.FreeButton);
		Assert.Equal("InvalidName", World.Message);
		Assert.IsType<LoginUIState>(World.Current<UIState>());
		// Dismisses the message before retrying with a name.
		World.Answer(true);
		login.input.value = "Ann";
		World.Tap(login.FreeButton);
		Assert.Equal("Ann", GameController.PlayerName);
		Assert.IsType<MainMenuUIState>(World.Current<UIState>());
		xDataPrefs.SaveAll();
		Assert.Contains("Ann", System.IO.File.ReadAllText(World.DataPath + "/DAT/UserDocument.dat"));
	}
}
