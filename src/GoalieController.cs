/*
 * Adapts drag input to a goalie pawn. The parameterless DragInterface calls forward with ai set to
 * false, and every call becomes a move on the pawn set by setGoalie; the ai flag does not change
 * behaviour.
 */
using UnityEngine;

public class GoalieController : MonoBehaviour, DragInterface {

  public SpawnPoint goalieSpawnPoint;
  
  protected SoccerPawn goaliePawn;
  
  public void setGoalie(GameObject goalie) {
    goaliePawn = goalie.GetComponent<SoccerPawn>();
  }
  
  public SoccerPawn getGoalie() {
    return goaliePawn;
  }
  
  //
  // DragInterface
  //

  public void startDrag() {
    startDrag(false);
  }
  
  public void setDrag(Vector3 v) {
    setDrag(v, false);
  }
  
  public void stopDrag() {
    stopDrag(false);
  }

  public void startDrag(bool ai) {
    // Nothing happens until setGoalie has supplied a pawn.
    if (goaliePawn) {
      goaliePawn.startMove();
    }
  }
  
  public void setDrag(Vector3 v, bool ai) {
    if (goaliePawn) {
      goaliePawn.setMove(v);
    }
  }
  
  public void stopDrag(bool ai) {
    if (goaliePawn) {
      goaliePawn.stopMove();
    }
  }
}
