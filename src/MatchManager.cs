/*
 * Runs one match: Awake fixes the host and network roles, sets up the team, power-up and ball
 * managers and the HUD, then starts the game. In a network game the host waits up to about ten
 * seconds for the client's join RPC and sends the match config as a buffered buildGameElements
 * RPC. Each peer builds teams and power-ups from that config, then the host waits again for the
 * client's team-ready RPC before calling startMatch everywhere, which runs a three-second
 * countdown and spawns the first ball. A single-player game skips both handshakes. After that the
 * host streams match time, scores and an out flag through OnSerializeNetworkView; clients derive
 * their clock offset and HUD goal events from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MatchManager : DragController, MatchInterface
{
  /// <summary>
  /// c_disconnected is reported when this peer loses the server, c_lost_connection when a handshake
  /// wait runs out, and h_player_connection_lost when a player drops from the host.
  /// </summary>
  public enum NetworkErrorType {c_disconnected, c_lost_connection, h_player_connection_lost}

  public List<string> aiPairs;

  /// <summary>
  /// True for a server and for a game with no network, where this peer owns all host-only work.
  /// </summary>
  protected bool _isGameHost;
  protected bool _isNetworkGame;

  protected TeamManager teamManager = new TeamManager();
  protected PowerupManager powerupManager = new PowerupManager();
  protected BallManager ballManager = new BallManager();

  public GameObject prefabBall;
  public Material matTeam0;
  public Material matTeam1;

  /// <summary>
  /// allowDrag compares it with a team's networkPlayerID to decide which pawns this peer may move.
  /// </summary>
  protected string networkPlayerID;

  protected bool clientJoinReady;
  protected bool clientTeamReady;
  protected bool serverReady;

  /// <summary>
  /// Timestamp of the newest state applied; older packets are ignored.
  /// </summary>
  protected double lastSerialization;

  public FXManager fxManager;
  public HUD gameHUD;
  /// <summary>
  /// Set by onOut; the next write sends it once and then clears it.
  /// </summary>
  protected bool outEvent;

  /// <summary>
  /// Match clock, Network.time shifted by deltaTime, so host and clients read the same value.
  /// </summary>
  public static float time = 0;
  public static float clientTime = 0;

  /// <summary>
  /// On the host it is set once in Awake; on a client each state packet replaces it.
  /// </summary>
  private static float deltaTime = 0;

  protected void Awake()
  {
    //create network game
    _isGameHost = (Network.peerType != NetworkPeerType.Client);
    _isNetworkGame = (Network.peerType != NetworkPeerType.Disconnected);

    networkPlayerID = Network.player.ToString();

    if(_isGameHost)
    {
      // If the host wakes at a Network.time of 120, the offset is -120 and the match clock starts
      // at 0.
      deltaTime = -(float)Network.time;
      //first place update time
      FixedUpdate();
    }

    teamManager.matTeam0 = matTeam0;
    teamManager.matTeam1 = matTeam1;

    // These run inside Awake, so each manager has its MatchManager lookup before initGame builds
    // anything.
    ballManager.init();
    teamManager.init();
    powerupManager.init();

    gameHUD = (HUD)GameObject.FindObjectOfType(typeof(HUD));

    if(gameHUD != null)
    {
      gameHUD.onInit("testowa_nazwa_team0", false, Color.white, "testowa_nazwa_team1", false, Color.black);
    }

    initGame();
  }

  protected void FixedUpdate()
  {
    //update time
    time = (float)Network.time + deltaTime;
    // FixedUpdate adds one fixed step per call; startMatch resets it to 0.
    clientTime += Time.deltaTime;
  }

  protected void Update()
  {
    // Keeps DragController's per-frame handling running.
    base.Update();

    if (Input.GetKeyUp("escape"))
    {
      pauseAndShowMenu();
    }
    else if (Input.GetKeyUp("menu"))
    {
      pauseGame();

      GameConfig.statusSettingsHardwareInGame = true;

      GUITools.SetActiveState(GUIManager.Instance.GMenu_SettingsHardware, true);
    }
  }

  /// <summary>
  /// Maps a Network.time value onto the match clock: with an offset of -120, a timestamp of 125
  /// becomes 5.
  /// </summary>
  public static float fixTimestamp(float timestamp)
  {
    return timestamp + deltaTime;
  }

  protected void initGame()
  {
    if (_isNetworkGame)
    {
      if (_isGameHost)
      {
        StartCoroutine("awaitClientJoinReady");
      }
      else
      {
        networkView.RPC("sendClientJoinReady", RPCMode.OthersBuffered);
      }
    }
    else
    {
      //singleplayer build
      buildGameElements(GameConfig.getMatchConfig(time), new NetworkMessageInfo());
    }
  }


  protected IEnumerator awaitClientJoinReady()
  {
    // Checks once a second and gives up after ten waits, about ten seconds in all.
    for (var i = 0; i < 10; i++)
    {
      if (clientJoinReady)
        break;

      yield return new WaitForSeconds(1);
    }

    if (clientJoinReady)
    {
      // Clears the buffered join message so that only the build call stays buffered for later
      // arrivals.
      Network.RemoveRPCsInGroup(0);

      // AllBuffered runs the build on the host too, so every peer loads the same config string.
      networkView.RPC("buildGameElements", RPCMode.AllBuffered, GameConfig.getMatchConfig(time));
    }
    else
    {
      if (gameHUD != null)
        gameHUD.onNetworkError(NetworkErrorType.c_lost_connection);
    }
  }

  [RPC]
  protected void sendClientJoinReady()
  {
    clientJoinReady = true;
  }

  [RPC]
  protected void buildGameElements(string matchConfig, NetworkMessageInfo info)
  {
    // Every peer applies the same config before it builds teams and power-ups.
    GameConfig.loadMatchConfig(matchConfig);

    teamManager.buildTeams();
    powerupManager.instantiatePowerups();

    if (_isNetworkGame)
    {
      if (_isGameHost)
      {
        StartCoroutine("awaitClientTeamReady");
      }
      else
      {
        // Not buffered: the host reads it only during its wait.
        networkView.RPC("sendClientTeamReady", RPCMode.Others);
      }
    }
    else
    {
      //singleplayer mode
      startMatch();
    }
  }

  protected IEnumerator awaitClientTeamReady()
  {
    for (var i = 0; i < 10; i++)
    {
      if (clientTeamReady)
        break;

      yield return new WaitForSeconds(1);
    }
    
    if (clientTeamReady)
    {
      Network.RemoveRPCsInGroup(0);

      networkView.RPC("startMatch", RPCMode.All);
    }
    else
    {
      if (gameHUD != null)
        gameHUD.onNetworkError(NetworkErrorType.c_lost_connection);
    }
  }

  [RPC]
  protected void sendClientTeamReady()
  {
    clientTeamReady = true;
  }

  /// <summary>
  /// Shows 3, 2 and 1 a second apart before the ball appears; instantiateBallAtNeutral acts only on
  /// the host, which spawns the ball for everyone through the network.
  /// </summary>
  protected IEnumerator countDown()
  {
    for (int i = 3; i > 0; i--)
    {
      if(gameHUD != null)
      {
        gameHUD.onCounter(i);
      }

      Debug.Log(i + "...");
      yield return new WaitForSeconds(1);
    }

    ballManager.instantiateBallAtNeutral();

    if (gameHUD != null)
    {
      gameHUD.onMatchStart();
    }
  }

  [RPC]
  protected void startMatch()
  {
    clientTime = 0;
    teamManager.onSoccersCreated();

    StartCoroutine("countDown");
  }

  [RPC]
  public void endMatch()
  {
    fxManager.fxGameEnd();

    Team[] teams = teamManager.getTeams();

    // Index 0 is the left team and index 1 the right; OnSerializeNetworkView uses the same order.
    Team teamLeft = teams[0];
    Team teamRight = teams[1];

    if(gameHUD != null)
    {
      gameHUD.onMatchEnd(time, teamLeft.score, teamRight.score);
    }
  }

  protected void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
  {
    // Writer and reader serialize the same four values in the same order; changing one side alone
    // corrupts the stream.
    if (stream.isWriting)
    {
      stream.Serialize(ref time);
      stream.Serialize(ref teamManager.getTeams()[0].score);
      stream.Serialize(ref teamManager.getTeams()[1].score);
      stream.Serialize(ref outEvent);

      if(outEvent)
        outEvent = false;
    }
    else
    {

      // Packets can arrive out of order; applying an older one would set scores and the clock
      // backwards.
      if(lastSerialization > info.timestamp)
        return;

      lastSerialization = info.timestamp;

      int teamLeftScore = 0, teamRightScore = 0;
      float tmpTimestamp = 0.0f;

      stream.Serialize(ref tmpTimestamp);
      stream.Serialize(ref teamLeftScore);
      stream.Serialize(ref teamRightScore);
      stream.Serialize(ref outEvent);

      // If the host clock reads 30 in a packet stamped 150, the offset becomes -120, and
      // FixedUpdate then follows the host's clock.
      deltaTime = tmpTimestamp - (float)info.timestamp;

      Team[] teams = teamManager.getTeams();
      Team teamLeft = teams[0];
      Team teamRight = teams[1];

      if(gameHUD != null)
      {
        if(outEvent)
          gameHUD.onOut();

        // The HUD is told about a goal, with the new score, before the new scores are stored.
        if (teamLeftScore != teamLeft.score)
        {
          gameHUD.onGoal(0, teamLeftScore);
        }

        if (teamRightScore != teamRight.score)
        {
          gameHUD.onGoal(1, teamRightScore);
        }
      }

      teamLeft.score = teamLeftScore;
      teamRight.score = teamRightScore;
    }
  }

  public void onGoal(GatePawn gatePawn, BallPawn ballPawn)
  {
    // The returned team gets the replacement ball at its setter position, and the HUD is shown the
    // opposite team with its score.
    Team team = teamManager.onGoal(gatePawn);
    ballManager.onGoal(ballPawn, team);

    if(gameHUD != null)
    {
      Team teamOpp = teamManager.getOpposite(team);
      gameHUD.onGoal(teamOpp.getID(), teamOpp.score);
    }

    // Only the host ends the match, and only when the highest score equals the limit exactly.
    if (_isGameHost && (teamManager.getMaxScore() == GameConfig.scoreLimit))
    {
      if (_isNetworkGame)
      {
        // Buffered RPCs are cleared first, so a peer joining later does not replay old calls.
        Network.RemoveRPCsInGroup(0);
        networkView.RPC("endMatch", RPCMode.All);
      }
      else
        endMatch();
    }
  }

  public void onOut()
  {
    // The local HUD reacts at once; clients learn of the out through the next state packet.
    outEvent = true;
    if(gameHUD != null)
    {
      gameHUD.onOut();
    }
  }

  public bool isGameHost()
  {
    return _isGameHost;
  }

  public bool isNetworkGame()
  {
    return _isNetworkGame;
  }

  public string getNetworkPlayerID()
  {
    return networkPlayerID;
  }

  public TeamManager getTeamManager()
  {
      return teamManager;
  }

  public BallManager getBallManager()
  {
    return ballManager;
  }

  public FXManager getFXManager()
  {
    return fxManager;
  }

  protected void OnDisconnectedFromServer(NetworkDisconnection info)
  {
    if(gameHUD != null)
    {
      gameHUD.onNetworkError(NetworkErrorType.c_disconnected);
    }
  }

  protected void OnPlayerDisconnected(NetworkPlayer player)
  {
    // Clears that player's buffered RPCs and network objects so they are not replayed or left
    // behind.
    Network.RemoveRPCs(player);
    Network.DestroyPlayerObjects(player);

    if(gameHUD != null)
    {
      gameHUD.onNetworkError(NetworkErrorType.h_player_connection_lost);
    }
  }

  public override bool allowDrag(SoccerPawn soccerPawn)
  {
    //game is paused, no draging allowed
    if(Time.timeScale == 0)
      return false;

    // A pawn without a team cannot be dragged.
    if(soccerPawn == null || soccerPawn.getTeam() == null)
      return false;

    return soccerPawn.getTeam().networkPlayerID == networkPlayerID;
  }

  public override bool allowDrag(GoalieController goalieController)
  {
    //game is paused, no draging allowed
    if(Time.timeScale == 0)
      return false;
    
    if(goalieController == null || goalieController.getGoalie() == null || goalieController.getGoalie().getTeam() == null)
      return false;

    return goalieController.getGoalie().getTeam().networkPlayerID == networkPlayerID;
  }

  /// <summary>
  /// Network games keep running, since one peer cannot stop the other's clock.
  /// </summary>
  public void pauseGame()
  {
    if(!_isNetworkGame)
      Time.timeScale = 0;
  }

  public void resumeGame()
  {
    Time.timeScale = 1;
  }


  /// <summary>
  /// Reaches FXManager through GetComponent, so an FXManager must sit on this same object.
  /// </summary>
  public void onExitGame()
  {
    Network.RemoveRPCsInGroup(0);
    GetComponent<FXManager>().setCleanDestroy();

    GameConfig.statusGameType = GameStatus.InMainMenu;
    // A paused match leaves with time stopped; the menu it goes to needs time running.
    resumeGame();
  }

  public void pauseAndShowMenu()
  {
    pauseGame();

    GUITools.SetActiveState(GUIManager.Instance.GScreen_HUDPause, true);
  }

  /// <summary>
  /// Shows the pause menu whenever the pause state changes, whatever the value of pause; in a
  /// network game time keeps running.
  /// </summary>
  public void OnApplicationPause(bool pause)
  {
    pauseAndShowMenu();
  }
}
