/*
 * Walks one side of a networked Farm match at a time through commands for peer events: net picks
 * the role, rpc delivers a call, arrive spawns a remote object, stream feeds serialized state and
 * drop cuts the link. Host and Client each take their role through the handshake to a running
 * match; tests that check both sides call Program.Start in between to begin again.
 * Network.WriteStream returns what an owned object writes, and stream commands feed values to
 * remote copies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NetworkTests : SceneTest
{
	/// <summary>
	/// The other team's four pawns, mirrored through the centre: for team 0 (0, -13), (-4, -8), (4,
	/// -3), (-4, 7); for team 1 each point negated, e.g. (0, 13).
	/// </summary>
	static string[] Arrivals(int team)
	{
		int side = team == 0 ? 1 : -1;
		return new[] { 0 + " " + -13 * side, -4 * side + " " + -8 * side, 4 * side + " " + -3 * side, -4 * side + " " + 7 * side }
			.Select(at => "arrive soccer " + at).ToArray();
	}

	string Host()
	{
		// The client's join-ready call makes the host build its side, then the client's pawns
		// arrive and its team-ready call starts the countdown, which wait 4.1 lets finish.
		string said = Do("net server", "load Map_Farm", "rpc MatchManager sendClientJoinReady", "wait 1.1");
		return said + Do(Arrivals(1).Concat(new[] { "rpc MatchManager sendClientTeamReady", "wait 4.1" }).ToArray());
	}

	string Client()
	{
		// The host's pawns arrive first, then buildGameElements brings the config string (time 0,
		// aim helper and powerups on, limit 3) and startMatch begins the countdown.
		string said = Do(new[] { "net client", "load Map_Farm" }.Concat(Arrivals(0)).ToArray());
		return said + Do("rpc MatchManager buildGameElements \"0,True,True,3\"", "rpc MatchManager startMatch", "wait 3.5");
	}

	[Fact]
	public void N1_HostBuildsItsTeamAndStartsWhenTheClientIsReady()
	{
		string said = Host();
		Assert.Contains("[net] rpc buildGameElements to AllBuffered", said);
		// The host owns team 0's pawns and the ball, and sends the build call buffered so later
		// joiners get it.
		Assert.Equal(4, All<SoccerPawn>().Count(p => p.name.StartsWith("soccer-t0-") && p.networkView.isMine));
		Assert.Equal(2, All<Powerup>().Length);
		Assert.Contains("[net] rpc startMatch to All", said);
		Assert.Contains("1...", said);
		Assert.True(All<BallPawn>().Single().networkView.isMine);
	}

	[Fact]
	public void N1_NoJoinWithinTenSecondsLosesTheConnection()
	{
		// With no join-ready call the host gives up between 9 and 11 seconds and shows the
		// lost-connection dialog.
		Do("net server", "load Map_Farm", "wait 9");
		Assert.Null(Find("DialogBoxInstance"));
		Do("wait 2");
		Assert.Equal("The connection to the server was lost.", Text("DialogBoxInstance/DialogBoxPrefab(Clone)/Label"));
	}

	[Fact]
	public void N2_ClientJoinsBuildsTeamOneAndTakesTheHostsPawns()
	{
		// The client owns team 1, adopts the host's limit 3 and puts the arrived pawns in team 0;
		// it holds no ball until one arrives.
		string said = Client();
		Assert.Contains("[net] rpc sendClientJoinReady to OthersBuffered", said);
		Assert.Contains("[net] rpc sendClientTeamReady to Others", said);
		Assert.Equal(3, GameConfig.scoreLimit);
		Assert.Equal(4, All<SoccerPawn>().Count(p => p.name.StartsWith("soccer-t1-") && p.networkView.isMine));
		Assert.Equal(4, All<SoccerPawn>().Count(p => p.name.StartsWith("soccer-t0-") && !p.networkView.isMine && p.getTeam().getID() == 0));
		Assert.Contains("1...", said);
		Assert.Empty(All<BallPawn>());
	}

	[Fact]
	public void N3_MatchStateGoesOutAndComesIn()
	{
		Host();
		// After a goal and an out the manager writes its time, the scores 1 and 0 and a flag that
		// is true once and false on the next write.
		Do("enter gate-t1 ball(Clone)", "wait 0.1", "leave bounds ball(Clone)");
		GameObject mm = Find("MatchManager");
		List<object> sent = Network.WriteStream(mm);
		Assert.Equal(5.3f, (float)sent[0], 3);
		Assert.Equal(new object[] { 1, 0, true }, sent.Skip(1).ToArray());
		Assert.Equal(false, Network.WriteStream(mm)[3]);

		Program.Start();
		Client();
		// A state stamped @5 with score 1-0 sets the clock one second past Network.time and shows
		// GOAL!; a state stamped @4, earlier, changes no score and shows no OUT.
		Do("stream MatchManager @5 6 1 0 False", "wait 0.1");
		Assert.Equal(Network.time + 1, MatchManager.time, 3);
		Assert.Equal("1      0", Text("GScreen_HUD/LabelCounter"));
		Assert.Contains(All<TextMesh>(), t => t.text == "GOAL!");
		Do("stream MatchManager @4 7 0 2 True");
		Assert.Equal(1, ((MatchManager)Object.FindObjectOfType(typeof(MatchManager))).getTeamManager().getTeams()[0].score);
		Assert.DoesNotContain(All<TextMesh>(), t => t.text == "OUT");
	}

	[Fact]
	public void N4_OwnersSendStateAndRemoteCopiesFollowIt()
	{
		Client();
		// The client's own pawn writes its position, a zero vector and false.
		Assert.Equal(new object[] { new Vector3(-4, 0, 3), Vector3.zero, false }, Network.WriteStream(Find("soccer-t1-p4")).ToArray());
		// The remote ball takes the streamed position and velocity, its sixth written value is the
		// 2 it was sent, and a kick here leaves its velocity as streamed.
		Do("arrive ball 0 0", "stream remote-ball(Clone) False 1;0.5;2 0;0;3 0;0;0;1 0;0;0 2 5.5", "wait 0.02");
		BallPawn ball = All<BallPawn>().Single();
		Assert.Equal(new Vector3(1, 0.5f, 2), ball.transform.position);
		Assert.Equal(new Vector3(0, 0, 3), ball.rigidbody.velocity);
		Assert.Equal(2, (int)Network.WriteStream(ball.gameObject)[5]);
		ball.kick(new Vector3(5, 0, 0), null);
		Assert.Equal(new Vector3(0, 0, 3), ball.rigidbody.velocity);

		// A remote pawn streamed with a non-zero second vector and True leans; with zero and False
		// it stands again within 2 s.
		Do("stream soccer-t0-p4 2;0;-3 0.5;0;0 True", "wait 0.02");
		Assert.Equal(new Vector3(2, 0, -3), Find("soccer-t0-p4").transform.position);
		Assert.NotEqual(1, Find("soccer-t0-p4").transform.rotation.w, 3);
		Do("stream soccer-t0-p4 2;0;-3 0;0;0 False", "wait 2");
		Assert.Equal(1, Find("soccer-t0-p4").transform.rotation.w, 3);

		// Touching the remote ball leaves the powerup in place; only the streamed value 100
		// shrinks it to scale 0.
		Do("arrive powerup -6 0");
		GameObject powerup = All<Powerup>().Single().gameObject;
		Do("enter " + powerup.name + " remote-ball(Clone)", "wait 0.1");
		Assert.Equal(new Vector3(-6, 0, 0), powerup.transform.position);
		Do("stream " + powerup.name + " 100", "wait 0.1");
		Assert.Equal(0, powerup.transform.localScale.x);
	}

	[Fact]
	public void N5_DisconnectionShowsTheErrorAndOkLeaves()
	{
		// On the host a drop shows the other player's lost message and removes team 1's pawns; Ok
		// disconnects, unregisters and returns to MainMenu. A client sees its own disconnect
		// message.
		Host();
		Do("drop", "wait 0.1");
		Assert.Equal("The other player's connection was lost.", Text("DialogBoxInstance/DialogBoxPrefab(Clone)/Label"));
		Assert.DoesNotContain(All<SoccerPawn>(), p => p.name.StartsWith("soccer-t1-"));
		string said = Do("click ScreenDialogBox_ButtonOk", "wait 0.1");
		Assert.Contains("[net] disconnect", said);
		Assert.Contains("[net] unregister host", said);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Program.Start();
		Client();
		Do("drop", "wait 0.1");
		Assert.Equal("You are disconnected from the server.", Text("Label"));
	}

	[Fact]
	public void N6_TheNetworkClockStartsAtZeroOnTheServerAndFollowsItOnTheClient()
	{
		// The server clock counts from the load, so it reads 1 after two earlier seconds plus one
		// more; answering GetServerTime sends SetDeltaTime with that time to player 1.
		Do("net server", "wait 2", "load Map_Farm", "wait 1");
		Assert.Equal(1, NetworkStartTime.instance.time, 1);
		Assert.Contains("[net] rpc SetDeltaTime to player 1 (1", Do("rpc NetworkStartTime GetServerTime"));

		Program.Start();
		// The client asks the server for its time on load; a delta of 12.5 plus one second gives
		// 13.5.
		Assert.Contains("[net] rpc GetServerTime to Server", Do("net client", "wait 2", "load Map_Farm"));
		Do("rpc NetworkStartTime SetDeltaTime 12.5", "wait 1");
		Assert.Equal(13.5f, NetworkStartTime.instance.time, 1);
	}
}
