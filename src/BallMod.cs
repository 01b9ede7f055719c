/*
 * Timed ball modifier with three phases: ease in over aniStartInterval, hold for durationInterval,
 * and ease out over aniEndInterval. update maps the time to a progress from 0 to 1 and hands it to
 * a subclass that scales the ball, returning false once the ease-out reaches 0. extend and end
 * shift startTime so progress stays continuous instead of jumping.
 */
using System;
using UnityEngine;

public abstract class BallMod {
  public enum ModType {
    ModNone,
    ModSmall,
    ModBig,
    ModLight,
    ModHeavy,
    _length
  }
  
  protected float startTime;
  protected float progress;
  
  protected float aniStartInterval = 0.5f;
  protected float durationInterval = 15.0f;
  protected float aniEndInterval = 0.5f;
  
  protected BallPawn ballPawn;
  
  public static BallMod instantiateRandMod() {
    // Picks uniformly among the types after ModNone; the clamp covers Random.value returning
    // exactly 1, which would give _length.
    int idx = 1 + Mathf.FloorToInt(UnityEngine.Random.value * ((int) ModType._length - 1));
    if (idx >= (int) ModType._length) {
      idx = (int) ModType._length - 1;
    }
    return instantiateMod((ModType) idx);
  }
  
  public static BallMod instantiateMod(ModType modType) {
    switch (modType) {
      case ModType.ModSmall:
        return new BallModSmall();
      case ModType.ModBig:
        return new BallModBig();
      case ModType.ModLight:
        return new BallModLight();
      case ModType.ModHeavy:
        return new BallModHeavy();
    }
    // ModNone, and any other value, has no class.
    return null;
  }
  
  public void start(BallPawn ball, float t) {
    progress = 0;
    ballPawn = ball;
    startTime = t;
  }

  public abstract ModType getModType();
  
  protected abstract void updateProgress(float p);

  /// <summary>
  /// During ease-in nothing changes, and while holding, the hold restarts now. During ease-out,
  /// startTime moves so ease-in resumes at the same progress: at p = 0.6 it becomes t - 0.3, and (t
  /// - startTime) / 0.5 = 0.6.
  /// </summary>
  public void extend(float t) {
    if (t < startTime + aniStartInterval) {
      return;
    }
    
    if (t < startTime + aniStartInterval + durationInterval) {
      startTime = t - aniStartInterval;
    } else {
      float p = 1 - (t - startTime - aniStartInterval - durationInterval) / aniEndInterval;
      if (p < 0) {
        p = 0;
      }
      startTime = t - p * aniStartInterval;
    }
  }
  
  /// <summary>
  /// Jumps to ease-out at the current progress: at p = 0.4 of ease-in, startTime is set so the
  /// ease-out formula also gives 0.4. While holding, ease-out starts now from 1.
  /// </summary>
  public void end(float t) {
    if (t < startTime + aniStartInterval) {
      float p = (t - startTime) / aniStartInterval;
      startTime = aniEndInterval * (p - 1) + t - aniStartInterval - durationInterval;
    } else if (t < startTime + aniStartInterval + durationInterval) {
      startTime = t - aniStartInterval - durationInterval;
    }
  }
  
  public float getStartTime() {
    return startTime;
  }
  
  public void setStartTime(float t) {
    startTime = t;
  }
  
  public bool update(float t) {
    if (t < startTime + aniStartInterval) {
      progress = (t - startTime) / aniStartInterval;
      updateProgress(progress);
      
    } else if (t < startTime + aniStartInterval + durationInterval) {
      progress = 1;
      updateProgress(progress);
      
    } else {
      progress = 1 - (t - startTime - aniStartInterval - durationInterval) / aniEndInterval;
      if (progress < 0) {
        progress = 0;
      }
      updateProgress(progress);
      
      // Exact zero is reachable because of the clamp above; false marks the mod as finished.
      if (progress == 0) {
        return false;
      }
    }
    return true;
  }
}
