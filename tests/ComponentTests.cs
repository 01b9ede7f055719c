/*
 * Scene-level checks of game components that drive the game through text commands given to Do,
 * which returns the printed output. Each test then asserts on that output, on objects found by
 * name, or on static settings. Some tests also set statics such as Time.timeScale,
 * GameConfig.volume or the localization language directly between commands. Map loads Map_Farm,
 * leaves its introduction screen and waits four seconds before running the commands it is given.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ComponentTests : SceneTest
{
	/// <summary>
	/// Regex.Escape makes characters such as parentheses match literally, so the result is the
	/// number of non-overlapping occurrences of the exact text.
	/// </summary>
	static int Count(string said, string what) { return Regex.Matches(said, Regex.Escape(what)).Count; }
	/// <summary>
	/// True when any TextMesh in the scene shows exactly this text.
	/// </summary>
	static bool Splash(string text) { return All<TextMesh>().Any(t => t.text == text); }
	string Map(params string[] then) { Do("load Map_Farm", "click GScreenIntroduction_ButtonExit", "wait 4"); return Do(then); }

	[Fact]
	public void C1_MusicLoopsUntilStopped()
	{
		// Two one-shot lines within 30 seconds mean the main clip is played again after it ends.
		Assert.Equal(2, Count(Do("wait 30"), "clip_Main one-shot"));
		// After StopSound, a stop line must appear and no clip may start during the next 15
		// seconds.
		string said = Do("send MusicManager StopSound", "wait 15");
		Assert.Contains("clip_Main stop", said);
		Assert.DoesNotContain("one-shot", said);
		Assert.Equal(1, Count(Map("wait 19.2"), "clip_Game one-shot"));
		// Expects no one-shot line during the 25 seconds after PlaySound clip_End.
		Assert.DoesNotContain("one-shot", Do("send MusicManager PlaySound clip_End", "wait 25"));
	}

	[Fact]
	public void C2_EndOfStoryPlaysTheStoryAndLeaves()
	{
		Map("send GScreen_Story ShowLoading");
		// Time scale is zeroed before the story screen is activated, so the check that it reads 1
		// shows that activation restores it.
		Time.timeScale = 0;
		string said = Do("active GScreen_Story on");
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("[audio] clip_Story play", said);
		Assert.False(Shown("GScreenLoading"));
		Do("send GScreen_Story ShowLoading");
		Assert.True(Shown("GScreenLoading"));
		// The short wait gives the level load time to take effect before the level name is read.
		Do("send GScreen_Story OnEndOfStory", "wait 0.02");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void C3_SplashTextsGrowShakeAndGo()
	{
		Map("click \"Button - SplashText1\"", "click \"Button - SplashText2\"");
		Assert.True(Splash("222") && Splash("GOL!"));
		// The position is taken before a second of waiting, so a shaking text must have moved by
		// then.
		Vector3 shaking = Find("SplashText5").transform.localPosition;
		Do("wait 1");
		Assert.True(Find("SplashText4").transform.localScale.x > 2);
		Assert.NotEqual(shaking, Find("SplashText5").transform.localPosition);
		// At 2.2 seconds after the clicks, both splash texts are expected to be gone.
		Do("wait 1.2");
		Assert.False(Splash("222") || Splash("GOL!"));
		Do("click \"Button - Summary1\"");
		Assert.Equal("5:2", Text("GScreen_Summary/LabelCounter"));
		Do("click \"Button - Summary2\"");
		Assert.Equal("6:15", Text("GScreen_Summary/LabelCounter"));
		// Deactivating and reactivating the container must remove a splash that has only just
		// appeared.
		Do("click \"Button - SplashText1\"", "active GPanelContainer off", "active GPanelContainer on", "wait 0.02");
		Assert.False(Splash("222"));
	}

	[Fact]
	public void C4_DialogBoxesCallTheirButtons()
	{
		bool ok = false;
		Map();
		// Aplly gets a single callback, so only the OK button should be shown and clicking it must
		// set ok and destroy the dialog's object.
		new GameObject("DialogBoxInstance").AddComponent<DialogBox>().Aplly("hello", () => ok = true);
		Do("wait 0.02");
		Assert.Equal("hello", Text("DialogBoxInstance/DialogBoxPrefab(Clone)/Label"));
		Assert.False(Shown("ScreenDialogBox_ButtonAllow"));
		Do("click ScreenDialogBox_ButtonOk");
		Assert.True(ok);
		Assert.Null(Find("DialogBoxInstance"));
		// The test button opens a dialog with Allow and Disallow instead of OK.
		Do("click DialogBoxButtonTest", "wait 0.02");
		Assert.False(Shown("ScreenDialogBox_ButtonOk"));
		Assert.Contains("Allow...: ", Do("click ScreenDialogBox_ButtonAllow"));
		Assert.Contains("Disallow...: ", Do("click DialogBoxButtonTest", "wait 0.02", "click ScreenDialogBox_ButtonDisallow"));
	}

	[Fact]
	public void C5_WaitingScreenSpinnerAndFpsLabel()
	{
		Map("send GUIWaitingScreen Show Connecting");
		Assert.Equal("Connecting", Text("GScreen_Waiting/Label"));
		Do("send GUIWaitingScreen Hide");
		Assert.False(Shown("GScreen_Waiting"));
		Do("send GScreen_Story ShowLoading", "wait 0.5");
		// Precision 1 compares the angle rounded to one decimal place.
		Assert.Equal(260, Find("Spinner").transform.eulerAngles.z, 1);
		GUITools.SetActiveState(Find("GScreen_FPS"), true);
		Do("wait 0.02");
		UILabel label = Find("LabelFPS").GetComponent<UILabel>();
		UILabelFPS fps = label.GetComponent<UILabelFPS>();
		// The label and its counter start disabled, so the test enables both before waiting.
		Assert.False(label.enabled || fps.enabled);
		label.enabled = fps.enabled = true;
		Do("wait 0.5");
		Assert.Equal("50", label.text);
	}

	[Fact]
	public void C6_SoundsPlayAtTheSetVolume()
	{
		// The volume is set before the map loads, and the expected line prints it with two
		// decimals.
		GameConfig.volume = 0.3f;
		Map();
		Assert.Contains("[audio] clip_kick at (0.0, 0.0, 0.0) volume 0.30", Do("send SoundManager PlaySound clip_kick"));
		foreach (string fx in new[] { "MenuNext", "MenuBack", "MenuSwitch" })
			Assert.Contains("[audio] pSound" + fx + " at", Do("send MatchManager fx" + fx));
		Assert.Contains("[audio] pSoundGameCountDown at", Do("send MatchManager fxHUDCountDown"));
	}

	[Fact]
	public void C7_PanelsSwapAndTheDemoPanelLinksOut()
	{
		// Right after the swap, both panels are shown and the incoming one has scale 4. After 0.6
		// seconds its scale is 1 and the old panel is hidden.
		GUITools.SwapPanel(Find("GMenu_Main"), Find("GMenu_Credits"));
		Assert.True(Shown("GMenu_Credits") && Shown("GMenu_Main"));
		Assert.Equal(4, Find("GMenu_Credits").transform.localScale.x);
		Do("wait 0.6");
		Assert.Equal(1, Find("GMenu_Credits").transform.localScale.x);
		Assert.False(Shown("GMenu_Main"));
		Do("send GUIManager ShowDemoPanel");
		Assert.True(Shown("GScreen_Demo"));
		string said = Do("click GScreen_DemoGoogle", "click GScreen_DemoAmazon", "click GScreen_DemoTelvalin");
		Assert.Contains("link=GooglePlay", said);
		Assert.Contains("[url] http://www.amazon.com/", said);
		Assert.Contains("[url] http://www.gamestudio.example", said);
		Do("click GScreen_DemoBack");
		Assert.True(Shown("GMenu_SelectMap"));
	}

	[Fact]
	public void C8_AnalyticsSessionsFollowTheAppAndEventsCarryParameters()
	{
		Assert.Contains("[analytics] session end", Do("pause"));
		Assert.Contains("[analytics] session start", Do("resume"));
		// Only text written after this length is searched, so earlier output cannot satisfy the
		// check.
		int from = output.GetStringBuilder().Length;
		Flurry.LogLocked("Ice");
		Assert.Contains("[analytics] event LockedThing thing=Ice", output.ToString().Substring(from));
	}

	[Fact]
	public void C9_LocalizedLabelsAndSprites()
	{
		Do("click GMenu_Main_ButtonMatch", "wait 0.1");
		Assert.Equal("Ice", Text("MapGridItem2/Description"));
		GameObject own = new GameObject("own");
		own.AddComponent<UILabel>().text = "gameover_win";
		// With no key set, the label's own text serves as the key, so "gameover_win" becomes "You
		// win!".
		own.AddComponent<UILocalizeFix>();
		GameObject sprite = new GameObject("sprite");
		sprite.AddComponent<UISprite>();
		sprite.AddComponent<UILocalizeFix>().key = "LabelStadiumMoon";
		Do("wait 0.02");
		Assert.Equal("You win!", own.GetComponent<UILabel>().text);
		Assert.Equal("Moon", sprite.GetComponent<UISprite>().spriteName);
		// Reactivating under the same language keeps the text set by hand.
		own.GetComponent<UILabel>().text = "changed";
		Do("active own off", "active own on");
		Assert.Equal("changed", own.GetComponent<UILabel>().text);
		// After the language has changed and been set back, the label shows the localized text
		// again.
		Localization.instance.currentLanguage = "English again";
		Do("active own off", "active own on");
		Localization.instance.currentLanguage = "English";
		Assert.Equal("You win!", own.GetComponent<UILabel>().text);
	}

	[Fact]
	public void C10_MessengerListenersAreClearedOnDisable()
	{
		Map();
		// A null entry is added, and disabling SoundManager must leave the table empty, that entry
		// included.
		Messenger.eventTable["goal"] = null;
		Do("active SoundManager off");
		Assert.Empty(Messenger.eventTable);
	}
}
