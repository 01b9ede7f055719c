/*
 * Light-ball modifier: passes eased progress to the ball's light scale, skipping unchanged values.
 */
using UnityEngine;

public class BallModLight : BallMod {
  protected override void updateProgress(float p) {
    if (ballPawn.getScaleLight() != p) {
      ballPawn.setScaleLight(p);
    }
  }
  
  public override ModType getModType() {
    return ModType.ModLight;
  }
}
