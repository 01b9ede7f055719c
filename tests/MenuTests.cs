/*
 * Drives the main menu and its panels through the command runner and checks navigation, the config
 * each choice writes and the lines printed for analytics and links. Most tests run in this process
 * from the fresh MainMenu SceneTest loads. M6 instead launches the program twice as a separate
 * process on one prefs file, so saved settings are checked across a real restart.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	[Fact]
	public void M1_NavigatesBetweenPanelsAndOpensLinks()
	{
		// The Settings and Match buttons open panels named SettingsHardware and SelectMap, so the
		// button name is derived from the panel name; each panel hides the main menu and its Back
		// restores it.
		foreach (string screen in new[] { "Credits", "SettingsHardware", "SelectMap" })
		{
			Do("click GMenu_Main_Button" + (screen == "SettingsHardware" ? "Settings" : screen == "SelectMap" ? "Match" : screen));
			Assert.True(Shown("GMenu_" + screen));
			Assert.False(Shown("GMenu_Main"));
			Do("click GMenu_" + screen + "_ButtonBack");
			Assert.True(Shown("GMenu_Main"));
			Assert.False(Shown("GMenu_" + screen));
		}
		// The social button logs an analytics event and prints the address it opens.
		string said = Do("click GMenu_Main_Facebook");
		Assert.Contains("[analytics] event ExternalLink link=Facebook", said);
		Assert.Contains("[url] https://www.facebook.com/gettheegg", said);
	}

	[Fact]
	public void M2_TrainingLoadsTheFarmAgainstTheComputer()
	{
		Assert.Contains("[analytics] event Training", Do("click GMenu_Main_ButtonTraining"));
		Assert.Equal("Map_Farm", Application.loadedLevelName);
		// Training puts the computer on team 1 only.
		Assert.False(GameConfig.ai_team0);
		Assert.True(GameConfig.ai_team1);
		Assert.Equal(GameStatus.InTraining, GameConfig.statusGameType);
	}

	[Fact]
	public void M3_SelectStadiumListsMapsCyclesLimitsAndPlays()
	{
		Do("click GMenu_Main_ButtonMatch", "wait 0.1");
		// Each of the six grid items shows the map at the same position in Scenes.Maps, as a
		// lower-cased sprite name and a localize key; item 2 lies right of item 1, so the grid
		// runs horizontally.
		for (int i = 1; i <= 6; i++)
		{
			Assert.Equal("map_" + Scenes.Maps[i - 1].ToLower(), Find("MapGridItem" + i + "/Preview").GetComponent<UISprite>().spriteName);
			Assert.Equal("LabelStadium" + Scenes.Maps[i - 1], Find("MapGridItem" + i + "/Description").GetComponent<UILocalizeFix>().key);
		}
		Assert.True(Find("MapGridItem2").transform.localPosition.x > Find("MapGridItem1").transform.localPosition.x);
		// From the default limit 5, each click steps to the next of 7, 10, 15, 25, then wraps to
		// 1, 3, 5; seven clicks cover the whole cycle.
		foreach (int limit in new[] { 7, 10, 15, 25, 1, 3, 5 })
		{
			Do("click ButtonLimit");
			Assert.Equal(limit.ToString(), Text("LabelLimit"));
			Assert.Equal(limit, GameConfig.scoreLimit);
		}
		// Clicking a shown toggle button hides it and shows its partner; after these two clicks
		// powerups are off and ai_team1 is true.
		Do("click ButtonPowerupOn", "click ButtonComputerOff");
		Assert.False(GameConfig.powerups);
		Assert.True(GameConfig.ai_team1);
		Assert.True(Shown("ButtonPowerupOff") && Shown("ButtonComputerOn"));
		Assert.False(Shown("ButtonPowerupOn") || Shown("ButtonComputerOff"));
		Assert.Contains("[analytics] event Match map=Ice", Do("click MapGridItem2/ButtonPlay"));
		Assert.Equal("Map_Ice", Application.loadedLevelName);
		Assert.Equal(GameStatus.InMatch, GameConfig.statusGameType);
	}

	[Fact]
	public void M4_HardwareSettingsSetTheConfigAndLayOutByPlace()
	{
		// The slider sets both the saved volume and AudioListener.volume; each checkbox flips the
		// default SceneTest gave it.
		Do("click GMenu_Main_ButtonSettings", "slide GSlider_SoundVolume 0.3",
			"click GCheckBox_Vibes", "click GCheckBox_Shadows", "click GCheckBox_CameraLock");
		Assert.Equal(0.3f, GameConfig.volume);
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.True(GameConfig.vibrate && GameConfig.camFixed);
		Assert.False(GameConfig.shadowSoccer);
		Assert.True(Shown("ContainerUp") && Shown("ContainerDown"));

		// Opened with the menu key during training, only the upper container shows and it sits at
		// y -50.
		Do("click GMenu_SettingsHardware_ButtonBack", "click GMenu_Main_ButtonTraining", "key menu");
		Assert.True(Shown("ContainerUp"));
		Assert.False(Shown("ContainerDown"));
		Assert.Equal(new Vector3(0, -50, 0), Find("ContainerUp").transform.localPosition);
		Do("click GCheckBox_CameraLock");
		Assert.False(GameConfig.camFixed);
	}

	[Fact]
	public void M5_CalibrationAveragesFiveSecondsOfTilt()
	{
		// A steady tilt of (0.2, -0.1) over the five-second calibration is stored unchanged; a
		// second in, the label holds the Wait4 key, and at the end the asked flag is set and the
		// screen closes.
		GameConfig.hasAskedForCalibration = false;
		Do("click GMenu_Main_ButtonSettings", "tilt 0.2 -0.1", "click GMenu_SettingsHardware_Calibration", "wait 1");
		Assert.Equal("Wait4", Text("GScreen_Calibration/Label"));
		Do("wait 5");
		Assert.Equal(0.2f, GameConfig.calibrationX, 4);
		Assert.Equal(-0.1f, GameConfig.calibrationY, 4);
		Assert.True(GameConfig.hasAskedForCalibration);
		Assert.False(Shown("GScreen_Calibration"));
	}

	[Fact]
	public void M6_SettingsSurviveSceneLoadsAndARestart()
	{
		// Both runs share one prefs file: the first sets volume 0.4 and limit 7 and passes through
		// two scene loads, and the second reads them back in a new process.
		string prefs = Path.GetTempFileName();
		Run(prefs, "click GMenu_Main_ButtonSettings", "slide GSlider_SoundVolume 0.4", "click GMenu_SettingsHardware_ButtonBack",
			"click GMenu_Main_ButtonMatch", "click ButtonLimit", "load Map_Farm", "load MainMenu");
		string said = Run(prefs, "click GMenu_Main_ButtonSettings", "show GSlider_SoundVolume", "click GMenu_SettingsHardware_ButtonBack",
			"click GMenu_Main_ButtonMatch", "show LabelLimit");
		Assert.Contains("GSlider_SoundVolume value 0.40", said);
		Assert.Contains("LabelLimit text \"7\"", said);
		File.Delete(prefs);
	}

	/// <summary>One run of the example program on its own prefs file: the lines typed, then the end of input.</summary>
	static string Run(string prefs, params string[] lines)
	{
		// Runs the test assembly's own Program under dotnet; closing stdin after all lines ends
		// the input so the program exits, and reading stdout fully before WaitForExit keeps a full
		// pipe from stalling it.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" --prefs \"" + prefs + "\"")
			{ RedirectStandardInput = true, RedirectStandardOutput = true };
		using (Process run = Process.Start(start))
		{
			run.StandardInput.Write(string.Join("\n", lines) + "\n");
			run.StandardInput.Close();
			string said = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			return said;
		}
	}

	[Fact]
	public void M7_EscapeQuitsAndEndsTheAnalyticsSession()
	{
		// On the main menu escape quits, logging session end with no new session start in the same
		// output.
		string said = Do("key escape");
		Assert.True(Engine.quit);
		Assert.Contains("[analytics] session end", said);
		Assert.DoesNotContain("session start", said);
	}
}
