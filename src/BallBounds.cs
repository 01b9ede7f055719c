/*
 * Reports a ball that leaves this trigger volume to the ball manager; only the game host does so.
 */
using UnityEngine;

public class BallBounds : MonoBehaviour
{
  protected MatchManager matchManager;

  protected void Awake() {
    matchManager = (MatchManager) FindObjectOfType(typeof(MatchManager));
  }
  
  protected void OnTriggerExit(Collider collider) {
    BallPawn ball = collider.GetComponent<BallPawn>();
    
    if (ball && matchManager.isGameHost()) {
      matchManager.getBallManager().onBallExitBounds(ball);
    }
  }
}
