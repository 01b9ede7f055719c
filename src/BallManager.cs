/*
 * Keeps the match's list of balls and attractors for the MatchManager that init finds in the
 * scene, so init must run before any other call. Goals and exits remove a ball and, once none are
 * left, spawn a replacement at a team setter position or at the neutral spot. Spawning and
 * destroying happen only on the host, through Network calls in network games and plain
 * instantiation otherwise. Attractors are summed into one pull vector per ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallManager
{
  /// <summary>
  /// canInstantiateBall allows a new ball only while fewer than this many are listed.
  /// </summary>
  protected const int maxBallsInGame = 10;
  protected MatchManager matchManager;

  /// <summary>
  /// Read by getNearestTo and counted by needNewBall and canInstantiateBall; destroyBall removes
  /// from it.
  /// </summary>
  protected List<BallPawn> balls = new List<BallPawn>();
  protected List<AttractorInterface> attractors = new List<AttractorInterface>();

  public void init()
  {
    matchManager = (MatchManager)GameObject.FindObjectOfType(typeof(MatchManager));
  }

  public List<BallPawn> getBalls()
  {
    return balls;
  }

  public bool canInstantiateBall()
  {
    return balls.Count < maxBallsInGame;
  }

  public bool needNewBall()
  {
    return balls.Count == 0;
  }

  public void onGoal(BallPawn ballPawn, Team loosingTeam)
  {
    // destroyBall acts only on the host, where it also drops the ball from the list at once, so
    // needNewBall sees it gone before the object's destroy at the end of the frame.
    destroyBall(ballPawn);

    if(needNewBall())
      instantiateBallAtTeam(loosingTeam);
  }

  public void onBallExitBounds(BallPawn ballPawn)
  {
    destroyBall(ballPawn);

    // Another ball may still be in play, and then no replacement is made.
    if(needNewBall())
    {
      matchManager.onOut();

      // The exiting ball still gives its position and last soccer here, so these reads must stay
      // after destroyBall only while that destroy is deferred.
      SoccerPawn soccerNearestBall = ballPawn.getLastSoccer();

      if (soccerNearestBall)
      {
        // The new ball goes to the team opposite the last toucher, at that team's setter position
        // nearest to where the ball left.
        instantiateBallNearestTeam(matchManager.getTeamManager().getOpposite(soccerNearestBall.getTeam()),
          ballPawn.transform.position);
      }
      else
      {
        // With no recorded toucher, the ball restarts at the neutral spot.
        instantiateBallAtNeutral();
      }

    }

  }

  protected BallPawn instantiateBall(Vector3 pos)
  {
    GameObject newBallGO = null;

    // The network path uses group 0, which MatchManager clears of buffered RPCs at set points.
    if (matchManager.isNetworkGame())
      newBallGO = (GameObject)Network.Instantiate(matchManager.prefabBall, pos,
        matchManager.prefabBall.transform.rotation, 0);
    else
      newBallGO = (GameObject)Object.Instantiate(matchManager.prefabBall, pos, matchManager.prefabBall.transform.rotation);

    //ball summon
    return newBallGO.GetComponent<BallPawn>();
  }

  public void instantiateBallAtNeutral()
  {
    //only host operation
    if(matchManager.isGameHost())
    {
      // The prefab's own position serves as the neutral spot.
      BallPawn newBall = instantiateBall(matchManager.prefabBall.transform.position);

      newBall.setInitialVelocity();
    }
  }

  public void instantiateBallAtTeam(Team team)
  {
    //only host operation
    if(matchManager.isGameHost())
      instantiateBall(team.getSetterBallPos());
  }

  public void instantiateBallNearestTeam(Team team, Vector3 pos)
  {
    //only host operation
    if(matchManager.isGameHost())
      instantiateBall(team.getNearestSetterBallPos(pos));
  }

  public void destroyBall(BallPawn ball)
  {
    //only host operation
    if(matchManager.isGameHost())
    {
      balls.Remove(ball);

      if (matchManager.isNetworkGame())
        Network.Destroy(ball.gameObject);

      else
        Object.Destroy(ball.gameObject);
    }
  }

  public void addAttractor(AttractorInterface attractor)
  {
    attractors.Add(attractor);
  }

  public void removeAttractor(AttractorInterface attractor)
  {
    attractors.Remove(attractor);
  }

  /// <summary>
  /// An empty attractor list gives a zero vector.
  /// </summary>
  public Vector3 calcAttracting(BallPawn ball)
  {
    Vector3 result = new Vector3();
    foreach(AttractorInterface ai in attractors)
    {
      result += ai.calcAttracting(ball);
    }
    return result;
  }

  public BallPawn getNearestTo(Vector3 pos)
  {
    float nearestValue = float.MaxValue;
    BallPawn result = null;

    foreach(BallPawn ball in balls)
    {
      // Squared distance ranks balls the same as true distance without a square root; with no
      // balls the result stays null, and on a tie the earlier ball wins.
      float dist = (ball.transform.position - pos).sqrMagnitude;

      if(dist < nearestValue)
      {
        nearestValue = dist;
        result = ball;
      }
    }

    return result;
  }

}
