/*
 * Plays match effects and sounds on request from gameplay code, spawning particle prefabs at world
 * positions and playing clips through AudioSource.PlayClipAtPoint. Where a slot holds an array of
 * clips, one is picked at random; kick, floor and hit sounds are also gated and scaled by how hard
 * the contact was. Awake creates a single lightning bolt object that each ball destroy effect
 * reuses. Two flags carry state across calls: cleanDestroy, once set on exit or quit, silences
 * destroy effects for good, and isFirstBallSpawn makes the start sound play only with the first
 * ball.
 */
using UnityEngine;

public class FXManager : MonoBehaviour
{
  public GameObject pEffectLighting;
  public GameObject pEffectGoal;
  public GameObject pEffectSpawn;
  public GameObject pEffectPowerup;
  public GameObject pEffectSmoke;

  public AudioClip pSoundMenuNext;
  public AudioClip pSoundMenuBack;
  public AudioClip pSoundMenuSwitch;
  public AudioClip pSoundMenuAchievment;

  public AudioClip pSoundBallSpawn;
  public AudioClip[] pSoundBallKick;
  public AudioClip[] pSoundBallBounceBand;
  public AudioClip[] pSoundBallBounceGround;
  public AudioClip[] pSoundLightning;

  public AudioClip pSoundPowerupTake;
  public AudioClip pSoundPowerupRespawn;
  public AudioClip pSoundPowerupModLight;
  public AudioClip pSoundPowerupModHeavy;
  public AudioClip pSoundPowerupModBig;
  public AudioClip pSoundPowerupModSmall;
  public AudioClip pSoundPowerupDeactivate;

  public AudioClip[] pSoundSpringStretch;
  public AudioClip[] pSoundSpringRelease;
  public AudioClip[] pSoundPlayerHit;
  public AudioClip[] pSoundPlayerHappy;
  public AudioClip[] pSoundPlayerSad;

  public AudioClip pSoundGameCountDown;
  public AudioClip pSoundGameStart;
  public AudioClip pSoundGameGoal;
  public AudioClip pSoundGameOut;
  public AudioClip pSoundGameEnd;

  public CameraController cameraController;

  /// <summary>
  /// Created once in Awake and reused, so each ball destroy strikes with the same bolt.
  /// </summary>
  protected LightningBolt lightningBolt;

  /// <summary>
  /// Never cleared once set; while true, fxBallDestroy does nothing.
  /// </summary>
  protected bool cleanDestroy;
  protected bool isFirstBallSpawn = true;

  protected void Awake()
  {
    createLighting();
  }

  protected void createLighting()
  {
    GameObject lightingGO = (GameObject)GameObject.Instantiate(pEffectLighting, pEffectLighting.transform.position,
      Quaternion.identity);

    lightningBolt = lightingGO.GetComponent<LightningBolt>();
  }

  protected void playSound(AudioClip clip, Vector3 pos)
  {
    playSound(clip, pos, 1.0f);
  }

  protected void playSound(AudioClip[] clips, Vector3 pos)
  {
    playSound(clips, pos, 1.0f);
  }

  protected void playSound(AudioClip clip, Vector3 pos, float volume)
  {
    AudioSource.PlayClipAtPoint(clip, pos, volume);
  }

  protected void playSound(AudioClip[] clips, Vector3 pos, float volume)
  {
    // Random.value can return exactly 1, which would give clips.Length, so the next check pulls
    // that back to the last index. With three clips and a value of 0.5, the index is 1.
    int randID = Mathf.FloorToInt(clips.Length * Random.value);

    if(randID > (clips.Length - 1))
      randID = clips.Length - 1;

    playSound(clips[randID], pos, volume);
  }

  public void fxMenuNext()
  {
    // Menu and HUD sounds play at the world origin, as new Vector3() is (0,0,0).
    playSound(pSoundMenuNext, new Vector3());
  }

  public void fxMenuBack()
  {
    playSound(pSoundMenuBack, new Vector3());
  }

  public void fxMenuSwitch()
  {
    playSound(pSoundMenuSwitch, new Vector3());
  }


  public void fxHUDCountDown()
  {
    playSound(pSoundGameCountDown, new Vector3());
  }

  public void fxBallDestroy(BallPawn ballPawn)
  {
    if (!cleanDestroy)
    {
      Vector3 ballPos = ballPawn.transform.position;

      lightningBolt.hitTarget(ballPos);

      // Shake and flash last exactly as long as the bolt.
      cameraController.shake(lightningBolt.duration, 1.5f);
      cameraController.flash(lightningBolt.duration, 0.25f);

      playSound(pSoundLightning, ballPos);
      playSound(pSoundGameOut, ballPos);
    }
  }


  public void fxGoal(BallPawn ballPawn)
  {
    Vector3 ballPos = ballPawn.transform.position;

    Instantiate(pEffectGoal, ballPos, Quaternion.identity);

    playSound(pSoundGameGoal, ballPos);
  }

  public void fxGameEnd()
  {

  }


  public void fxSpawn(BallPawn ballPawn)
  {
    Vector3 ballPos = ballPawn.transform.position;

    Instantiate(pEffectSpawn, ballPos, Quaternion.identity);

    // Only the first spawn of this FXManager's life adds the game start sound; later spawns play
    // just the spawn sound.
    if(isFirstBallSpawn)
    {
      isFirstBallSpawn = false;
      playSound(pSoundGameStart, ballPos);
    }

    playSound(pSoundBallSpawn, ballPos);
  }


  public void fxPowerupTaken(Powerup powerup)
  {
    Vector3 powPos = powerup.transform.position;

    Instantiate(pEffectPowerup, powPos, Quaternion.identity);
    Instantiate(pEffectSmoke, powPos, Quaternion.identity);

    playSound(pSoundPowerupTake, powPos);
  }

  public void fxPowerupRepawn(Powerup powerup)
  {
    Vector3 powPos = powerup.transform.position;

    playSound(pSoundPowerupRespawn, powPos);
  }

  public void fxPowerupBig(BallPawn ball)
  {
    Vector3 ballPos = ball.transform.position;

    playSound(pSoundPowerupModBig, ballPos);
  }

  public void fxPowerupSmall(BallPawn ball)
  {
    Vector3 ballPos = ball.transform.position;

    playSound(pSoundPowerupModSmall, ballPos);
  }

  public void fxPowerupLight(BallPawn ball)
  {
    Vector3 ballPos = ball.transform.position;

    playSound(pSoundPowerupModLight, ballPos);
  }

  public void fxPowerupHeavy(BallPawn ball)
  {
    Vector3 ballPos = ball.transform.position;

    playSound(pSoundPowerupModHeavy, ballPos);
  }

  public void fxPowerupDeactivate(BallPawn ball)
  {
    Vector3 ballPos = ball.transform.position;

    playSound(pSoundPowerupDeactivate, ballPos);
  }

  public void fxKick(SoccerPawn soccer, float force)
  {
    // Kicks with force below 1 make no sound.
    if(force < 1.0f)
      return;

    // Harder kicks choose later clips. With four clips, a force of 10 gives floor(40 / 32) = 1; a
    // force of 40 gives 5, which is clamped to the last index, 3.
    int velID = Mathf.FloorToInt(pSoundBallKick.Length * force / 32.0f);

    if(velID > (pSoundBallKick.Length - 1))
      velID = pSoundBallKick.Length - 1;

    Vector3 soccerPos = soccer.transform.position;

    playSound(pSoundBallKick[velID], soccerPos);
  }

  public void fxBallHitFloor(BallPawn ball)
  {
    // Only vertical speed counts, so sliding along the floor stays quiet.
    float vel = Mathf.Abs(ball.rigidbody.velocity.y);

    if(vel < 2.0f)
      return;

    // Volume grows with impact speed and is capped at 1: a vertical speed of 6 gives 0.5, and 12
    // or more gives full volume.
    float volume = vel / 12.0f;

    if(volume > 1.0f)
      volume = 1.0f;

    Vector3 ballPos = ball.transform.position;

    playSound(pSoundBallBounceGround, ballPos, volume);
  }

  public void fxBallHitSoccer(BallPawn ball)
  {
    // This is squared speed, so the threshold of 10 is about 3.16 in speed units, and a squared
    // speed of 20 plays at 0.5 volume.
    float vel = ball.rigidbody.velocity.sqrMagnitude;

    if(vel < 10.0f)
      return;

    float volume = vel / 40.0f;

    if(volume > 1.0f)
      volume = 1.0f;

    Vector3 ballPos = ball.transform.position;

    playSound(pSoundPlayerHit, ballPos, volume);
  }

  public void fxBallHitBand(BallPawn ball)
  {
    Vector3 ballPos = ball.transform.position;

      playSound(pSoundBallBounceBand, ballPos);
  }

  public void fxSoccerSpringRelease(SoccerPawn soccer)
  {
    Vector3 soccerPos = soccer.transform.position;

    playSound(pSoundSpringRelease, soccerPos);
  }

  public void fxSoccerSpringStretch(SoccerPawn soccer)
  {
    Vector3 soccerPos = soccer.transform.position;

    playSound(pSoundSpringStretch, soccerPos);
  }

  /// <summary>
  /// Called from MatchManager.onExitGame and on application quit, so balls torn down then get no
  /// lightning, shake or sound.
  /// </summary>
  public void setCleanDestroy()
  {
    cleanDestroy = true;
  }

  protected void OnApplicationQuit()
  {
    setCleanDestroy();
  }

}
