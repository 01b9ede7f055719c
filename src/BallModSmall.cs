/*
 * Small-ball modifier: passes eased progress to the ball's small scale, skipping unchanged values.
 */
using UnityEngine;

public class BallModSmall : BallMod
{
	protected override void updateProgress(float p) {
    if (ballPawn.getScaleSmall() != p) {
      ballPawn.setScaleSmall(p);
    }
  }
  
  public override ModType getModType() {
    return ModType.ModSmall;
  }
}
