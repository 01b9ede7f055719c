/*
 * Drives the Farm training match through the shared command runner and checks what it builds and
 * prints: team pawns, goalies, powerups, the HUD, the clock, sounds, camera and the summary
 * screen. Each test starts from the main-menu state SceneTest sets up, and most enter play through
 * Training, which runs their own commands only once the match is live. Helpers read scene objects
 * straight from the engine, so assertions see positions, rotations and rigidbody values as the
 * scripts left them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : SceneTest
{
	/// <summary>
	/// Single throws unless exactly one BallPawn exists, so every test that calls this also fails
	/// on a second ball.
	/// </summary>
	static BallPawn Ball() { return All<BallPawn>().Single(); }
	static Vector3 At(string path) { return Find(path).transform.position; }
	/// <summary>
	/// For a unit quaternion w is cos(angle/2), so |w| &gt; 0.9999 allows about 1.6 degrees of tilt
	/// before a pawn counts as leaning.
	/// </summary>
	static bool Upright(string path) { return Mathf.Abs(Find(path).transform.rotation.w) > 0.9999f; }

	/// <summary>
	/// Clicks into training, dismisses the introduction (which holds timeScale at 0) and waits out
	/// the four-second countdown; only the output of the commands in then is returned.
	/// </summary>
	string Training(params string[] then)
	{
		Do("click GMenu_Main_ButtonTraining", "click GScreenIntroduction_ButtonExit", "wait 4");
		return Do(then);
	}

	[Fact]
	public void G1_StartBuildsTheTeamsCountsDownAndRunsTheClock()
	{
		// Only the first click, so the introduction is still up and the match is frozen for the
		// checks below.
		Do("click GMenu_Main_ButtonTraining");
		Assert.Equal("testowa_nazwa_team0", Text("GScreen_HUD/LabelTeam0Name"));
		Assert.Equal("0      0", Text("GScreen_HUD/LabelCounter"));
		// Counts the soccer-t pawns of both teams that were given a team.
		Assert.Equal(8, All<SoccerPawn>().Count(p => p.name.StartsWith("soccer-t") && p.getTeam() != null));
		Assert.All(All<GoalieController>(), g => Assert.EndsWith("-p0", g.getGoalie().name));
		Assert.Equal(2, All<Powerup>().Length);
		Assert.True(Shown("GScreenIntroduction"));
		Assert.Equal(0, Time.timeScale);
		// Leaving the introduction starts the countdown; within four seconds its output includes
		// 1... and the start sound at the ball's starting spot.
		string said = Do("click GScreenIntroduction_ButtonExit", "wait 4");
		Assert.Contains("1...", said);
		Assert.Contains("[audio] pSoundGameStart at (0.0, 0.5, 0.0)", said);
		Assert.Equal(new Vector3(0, 0.5f, 0), Ball().transform.position);
		// After 1.1 more seconds the timer reads 00:05, and after a further 55 it reads 01:00.
		Do("wait 1.1");
		Assert.Equal("00:05", Text("LabelTimer"));
		Do("wait 55");
		Assert.Equal("01:00", Text("LabelTimer"));
	}

	[Fact]
	public void G2_DraggingTiltsOwnPawnsAndAMovingSpringKicks()
	{
		// Dragging the player's own pawn by (1, -0.75) tilts it and enables a force indicator;
		// lifting while it hits the ball plays release and kick sounds and sends the ball away
		// from the pawn, a positive dot product.
		string said = Training("touch 0 soccer-t0-p4", "drag 0 1 -0.75");
		Assert.False(Upright("soccer-t0-p4"));
		Assert.Contains(All<ForceIndicator>(), f => f.getEnabled());
		Assert.Contains("pSoundSpringStretch", said);
		said = Do("lift 0", "hit soccer-t0-p4 ball(Clone)");
		Assert.Contains("pSoundSpringRelease", said);
		Assert.Contains("pSoundBallKick", said);
		Vector3 away = Ball().transform.position - At("soccer-t0-p4");
		Assert.True(Vector3.Dot(Ball().rigidbody.velocity, away) > 0);
		Do("wait 2");
		Assert.True(Upright("soccer-t0-p4"));
		// Touch 1 goes to the computer's pawn, which the player cannot pull: no stretch sound and
		// it stays upright.
		Assert.DoesNotContain("Stretch", Do("touch 1 soccer-t1-p4", "drag 1 1 1"));
		Assert.True(Upright("soccer-t1-p4"));
		Do("lift 1", "touch 0 soccer-t0-p4", "drag 0 1 0", "lift 0", "wait 2");
		Assert.True(Upright("soccer-t0-p4"));
	}

	[Fact]
	public void G3_AGoalieMovesWithinItsLimits()
	{
		// Dragging goalie-t0 moves team 0's goalie pawn soccer-t0-p0; a far drag of (20, 5) leaves
		// it held at x 4 on its fixed line z -12.5.
		Training("touch 2 goalie-t0", "drag 2 2 0", "wait 1");
		Assert.True(At("soccer-t0-p0").x > 0.5f);
		Do("drag 2 20 5", "wait 3", "lift 2");
		Assert.Equal(new Vector3(4, 0, -12.5f), At("soccer-t0-p0"));
	}

	[Fact]
	public void G4_TheComputerShootsATouchingBallAndItsGoalieFollows()
	{
		// A ball touching the computer's pawn makes it shoot: it tilts within 0.1 s and stands
		// again within 6.
		Training("hit soccer-t1-p4 ball(Clone)", "wait 0.1");
		Assert.False(Upright("soccer-t1-p4"));
		Do("wait 6");
		Assert.True(Upright("soccer-t1-p4"));
		// With the ball placed by hand at x -3, team 1's goalie lines up on that x within a
		// second.
		Ball().transform.position = new Vector3(-3, 0.5f, 5);
		Do("wait 1");
		Assert.Equal(-3, At("soccer-t1-p0").x, 3);
		Do("hit soccer-t1-p4 ball(Clone)", "wait 0.1", "enter gate-t1 ball(Clone)", "wait 2");
		Assert.True(Upright("soccer-t1-p4"));
	}

	[Fact]
	public void G5_PawnsPullNearBallsAndTheAimHelperNudgesThem()
	{
		Training();
		BallPawn ball = Ball();
		// With the ball one unit in front of the pawn, one physics step lowers its z velocity, a
		// pull back toward the pawn; dragging the pawn then lets the aim helper move the ball's x
		// off 4.
		ball.transform.position = At("soccer-t0-p4") + new Vector3(0, 0.5f, 1);
		Vector3 before = ball.rigidbody.velocity;
		Do("wait 0.02");
		Assert.True(ball.rigidbody.velocity.z < before.z);
		Do("touch 0 soccer-t0-p4", "drag 0 1 0", "wait 0.02");
		Assert.NotEqual(4, ball.transform.position.x);
	}

	[Fact]
	public void G6_GoalsScoreRespawnAndEndAtTheLimit()
	{
		// With a limit of 2, a ball in gate-t1 scores for team 0, shows GOAL!, spawns the goal
		// effect and respawns the ball at (-4, 1, 2); the second goal reaches the limit, so the
		// summary shows 2:0, the win text and sprite, and the game pauses.
		GameConfig.scoreLimit = 2;
		string said = Training("enter gate-t1 ball(Clone)", "wait 0.1");
		Assert.Equal("1      0", Text("GScreen_HUD/LabelCounter"));
		Assert.Contains(All<TextMesh>(), t => t.text == "GOAL!");
		Assert.Contains("pSoundGameGoal", said);
		Assert.Contains("EffectGoal(Clone)", Engine.Objects.Select(o => o.name));
		Assert.Equal(new Vector3(-4, 1, 2), Ball().transform.position);
		Do("enter gate-t1 ball(Clone)", "wait 0.1");
		Assert.True(Shown("GScreen_Summary"));
		Assert.Equal("2:0", Text("GScreen_Summary/LabelCounter"));
		Assert.Equal("You win!", Text("LabelStatus"));
		Assert.True(Shown("SpriteA") && !Shown("SpriteB"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void G7_OutsStrikeRespawnNearTheRightTeam()
	{
		// An out plays lightning and out sounds, shows OUT and respawns the ball at the centre
		// with a velocity; once team 0 has kicked it out, it respawns at team 1's p4 plus (0, 1,
		// -1).
		string said = Training("leave bounds ball(Clone)", "wait 0.1");
		Assert.Contains("pSoundLightning", said);
		Assert.Contains("pSoundGameOut", said);
		Assert.Contains(All<TextMesh>(), t => t.text == "OUT");
		Assert.Equal(new Vector3(0, 0.5f, 0), Ball().transform.position);
		Assert.NotEqual(Vector3.zero, Ball().rigidbody.velocity);
		Do("wait 1.5", "touch 0 soccer-t0-p4", "drag 0 1 -0.75", "lift 0", "hit soccer-t0-p4 ball(Clone)", "leave bounds ball(Clone)", "wait 0.1");
		Assert.Equal(At("soccer-t1-p4") + new Vector3(0, 1, -1), Ball().transform.position);
	}

	[Fact]
	public void G8_PowerupsHideRespawnAndModTheBall()
	{
		// The seed makes the random pick repeatable: powerup-b hides to y -0.5, and 0.6 s later
		// the ball weighs 0.75 and has its light colour. The powerup is back after 5 s; taking it
		// again keeps the mass at 0.75 for 12 s, and it deactivates to 1 within 5 more.
		string said = Training("seed 7", "enter powerup-b ball(Clone)");
		Assert.Contains("pSoundPowerupTake", said);
		Assert.Contains("pSoundPowerupModLight", said);
		Assert.Equal(new Vector3(6, -0.5f, 0), At("powerup-b"));
		BallPawn ball = Ball();
		Do("wait 0.6");
		Assert.Equal(0.75f, ball.rigidbody.mass, 3);
		Assert.Equal(ball.colorLight, ball.GetComponent<MeshRenderer>().material.color);
		Do("wait 5");
		Assert.Equal(new Vector3(6, 0.5f, 0), At("powerup-b"));
		Do("enter powerup-b ball(Clone)", "wait 12");
		Assert.Equal(0.75f, ball.rigidbody.mass, 3);
		Assert.Contains("pSoundPowerupDeactivate", Do("wait 5"));
		Assert.Equal(1, ball.rigidbody.mass, 3);
	}

	[Fact]
	public void G8_NoPowerupsWhenSwitchedOff()
	{
		GameConfig.powerups = false;
		Training();
		Assert.Empty(All<Powerup>());
	}

	[Fact]
	public void G9_PauseResumeSettingsAndExit()
	{
		// Escape pauses with timeScale 0 and Back resumes; settings open from the pause screen and
		// from the menu key, and leaving the game loads MainMenu with timeScale back at 1.
		Training("key escape");
		Assert.True(Shown("GScreen_HUDPause"));
		Assert.Equal(0, Time.timeScale);
		Do("click GScreen_HUDPause_ButtonBack");
		Assert.Equal(1, Time.timeScale);
		Do("click GScreen_HUD_ButtonPause", "click GScreen_HUDPause_ButtonSettings");
		Assert.True(Shown("GMenu_SettingsHardware"));
		Do("click GMenu_SettingsHardware_ButtonBack", "click GScreen_HUDPause_ButtonBack", "key menu");
		Assert.True(Shown("GMenu_SettingsHardware"));
		Do("click GMenu_SettingsHardware_ButtonBack", "click GScreen_HUDPause_ButtonBack", "pause");
		Assert.True(Shown("GScreen_HUDPause"));
		Do("click GScreen_HUDPause_ButtonGameExit");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void G10_SummaryExitGoesToTheMenu()
	{
		// A goal in gate-t0 scores for the computer, and with a limit of 1 it ends the match as a
		// loss.
		GameConfig.scoreLimit = 1;
		Training("enter gate-t0 ball(Clone)", "wait 0.1");
		Assert.Equal("You lose!", Text("LabelStatus"));
		Do("click GScreen_Summary_ButtonExit");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void G11_TheCameraTiltsUnlessLockedAndShakesOnOuts()
	{
		// With calibrationX 0.1, a tilt of 0.4 swings the camera more than 5 units left within a
		// second. Once locked it re-centres in 3 s so the screen centre hits layer 9 within 0.5 of
		// the origin, and tilt no longer moves it; an out still shakes it and draws the flash
		// white at alpha 0.2.
		GameConfig.calibrationX = 0.1f;
		Training();
		Vector3 still = At("Main Camera");
		Do("tilt 0.4 0", "wait 1");
		Assert.True(At("Main Camera").x < still.x - 5);
		GameConfig.camFixed = true;
		Do("wait 3");
		Vector3 locked = At("Main Camera");
		Ray view = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
		RaycastHit ground;
		Assert.True(Physics.Raycast(view, out ground, float.MaxValue, 1 << 9) && ground.point.magnitude < 0.5f);
		Do("tilt -0.4 0", "wait 1");
		Assert.True(locked == At("Main Camera"));
		Do("active \"Main Camera\" off", "active \"Main Camera\" on", "leave bounds ball(Clone)", "wait 0.1");
		Assert.NotEqual(locked, At("Main Camera"));
		Assert.Contains("Flash drawn colour RGBA(1.000, 1.000, 1.000, 0.2", Do("show Flash"));
	}
}
