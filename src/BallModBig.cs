/*
 * Big-ball modifier: passes eased progress to the ball's big scale, skipping unchanged values.
 */
using UnityEngine;

public class BallModBig : BallMod {
	protected override void updateProgress(float p) {
    if (ballPawn.getScaleBig() != p) {
      ballPawn.setScaleBig(p);
    }
  }
  
  public override ModType getModType() {
    return ModType.ModBig;
  }
}
