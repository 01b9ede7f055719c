/*
 * Heavy-ball modifier: passes eased progress to the ball's heavy scale, skipping unchanged values.
 */
using UnityEngine;

public class BallModHeavy : BallMod {
  protected override void updateProgress(float p) {
    if (ballPawn.getScaleHeavy() != p) {
      ballPawn.setScaleHeavy(p);
    }
  }
  
  public override ModType getModType() {
    return ModType.ModHeavy;
  }
}
