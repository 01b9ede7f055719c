/*
 * Steps a computer-controlled pawn through a shot with a state machine run in FixedUpdate.
 * Touching a ball while idle records it, asks the team for a target and force, and starts a drag.
 * The drag is then turned away from the ball, eased to the shot force, swung to point away from
 * the target, eased back and released. aniProgress eases values within a stage and timeDuration
 * sets the stage's length; both clamp at 1 and switchState zeroes them. canShoot is tried first in
 * each active stage, so a good enough drag fires early, and a ball that drifts past ballMaxDist or
 * is destroyed sends the pawn back to idle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AIController : MonoBehaviour
{
	/// <summary>
	/// Stages in the order FixedUpdate walks them; noBall is idle, and any active stage can jump
	/// straight to shootBall.
	/// </summary>
	protected enum State
	{
		noBall,
		alignBall,
		dribbleBall,
		aimBall,
		adjustForce,
		shootBall
	};
	/// <summary>
	/// Slack over the pickup distance; e.g. a ball 2.0 away at pickup counts as lost beyond 2.5.
	/// </summary>
	protected const float distErr = 0.5f;

	protected SoccerPawn b_soccerPawn;
	
	protected bool hasBall;
	protected bool hasAimed;
	protected BallPawn focusBall;
	protected float ballMaxDist;
	
	protected State currentState;
	protected Vector3 shootTarget;
	
	protected Vector3 v_soccerToBall = Vector3.zero;
	protected Vector3 v_initial = Vector3.zero;
	protected Vector3 v_final = Vector3.zero;

	private float aniProgress;
	private float timeDuration;

	public bool isGoalie;

	protected BallManager ballManager;

  protected float shootForce = 1.0f;

  /// <summary>
  /// Shot tolerances for canShoot, looser for goalies; Awake divides all four when aim helper is
  /// on.
  /// </summary>
  protected float soccerShootAngleErr = 0.05f;
  protected float soccerShootForceErr = 0.005f;

  protected float goalieShootAngleErr = 0.3f;
  protected float goalieShootForceErr = 0.015f;
  
  public List<GameObject> likedControllers = new List<GameObject>();
  
	protected void Awake()
	{
    MatchManager matchManager = (MatchManager)FindObjectOfType(typeof(MatchManager));
    ballManager = matchManager.getBallManager();
    
    // These are instance fields, so each pawn divides once: angle 0.05 becomes about 0.0083 and
    // force 0.005 about 0.0017.
    if(GameConfig.aimHelper) {
      soccerShootAngleErr /= 6;
      soccerShootForceErr /= 3;
      
      goalieShootAngleErr /= 6;
      goalieShootForceErr /= 3;
    }
		
		b_soccerPawn = gameObject.GetComponent<SoccerPawn>();
	}
	
	protected void resetProgress()
	{
		aniProgress = 0;
	}
	
	protected void resetTimeDuration()
	{
		timeDuration = 0;
	}
	
	/// <summary>
	/// The clamp lets the exact test in isProgressReady succeed even when float sums land just off
	/// 1; 0.2 steps take about five calls.
	/// </summary>
	protected float addProgress(float t)
	{
		aniProgress += t;
		if (aniProgress > 1) {
			aniProgress = 1;
		}
		
		return aniProgress;
	}
	
	/// <summary>
	/// Same clamp on the stage timer: 1/50 steps last about 50 fixed ticks, 1/10 steps about ten.
	/// </summary>
	protected float addTimeDuration(float t)
	{
		timeDuration += t;
		if (timeDuration > 1) {
			timeDuration = 1;
		}
		
		return timeDuration;
	}
	
	protected bool isProgressReady()
	{
		return (aniProgress == 1);
	}
	
	protected bool isTimeDurationReached()
	{
		return (timeDuration == 1);
	}
	
	protected bool isTimeDurationReset()
	{
		return (timeDuration == 0);
	}
	
	/// <summary>
	/// Only an idle pawn picks up a ball, so contact frames after pickup return early.
	/// </summary>
	protected void OnCollisionStay(Collision collision)
	{
		if (currentState != State.noBall) {
		  return;
		}
		
		BallPawn b = collision.gameObject.GetComponent<BallPawn>();
		if (b) {
		  focusBall = b;
		  updateSoccerToBallVector();
		  
		  ballMaxDist = v_soccerToBall.magnitude + distErr;
		  
		  // Easing starts from the current drag so the drag does not jump.
		  v_initial = b_soccerPawn.getActualDev();

		  b_soccerPawn.getTeam().aiFindShootTarget(this, out shootTarget, out shootForce);
		  b_soccerPawn.startDrag(true);
		  
		  switchState(State.alignBall);
		}
	}
	
	/// <summary>
	/// Flattened so height does not count in distances or drag directions.
	/// </summary>
	protected void updateSoccerToBallVector()
	{
    v_soccerToBall = focusBall.transform.position - transform.position;
    v_soccerToBall.y = 0;
	}
	
	protected void FixedUpdate()
	{
		// Drops the ball and restarts the sequence once the ball drifts beyond ballMaxDist or is
		// destroyed by a goal or an out.
		if ((object)focusBall != null) {
      // The raw reference check above lets a destroyed ball reach here; Unity's test is false for
      // it, so the update is skipped and the ball is dropped below.
      if (focusBall) {
        updateSoccerToBallVector();
      }
      if (!focusBall || v_soccerToBall.magnitude > ballMaxDist) {
        b_soccerPawn.stopDrag(true);
        focusBall = null;
        switchState(State.noBall);
      }
    }
		
		// Only goalies chase a ball while idle; field pawns wait for contact.
		if (currentState == State.noBall && isGoalie) {
		
		  BallPawn nearestBall = ballManager.getNearestTo(transform.position);
		  if (nearestBall) {
        b_soccerPawn.setMove(nearestBall.transform.position);
      }
    // Align the soccer with the ball
		} else if (currentState == State.alignBall) {
			if (canShoot()) {
				switchState(State.shootBall);
				
      } else if (!isProgressReady()) {
				// Full-length drag pointing away from the ball, reached after five 0.2 steps.
				v_final = -v_soccerToBall.normalized * b_soccerPawn.getMaxDev();
				b_soccerPawn.setDrag(Vector3.Lerp(v_initial, v_final, addProgress(0.2f)), true);
				
			} else {
				switchState(State.dribbleBall);
			}
		} else if (currentState == State.dribbleBall) {
			if (canShoot()) {
			  switchState(State.shootBall);
			  
			} else if (!isTimeDurationReached()) {
				float maxDev = b_soccerPawn.getMaxDev();
				// Length eases from max deviation to shootForce over ten ticks, then holds until
				// the 1/50 timer ends, about 50 ticks.
				float f = Mathf.Lerp(maxDev, shootForce, addProgress(0.1f));
				v_initial = -v_soccerToBall.normalized * f;
				b_soccerPawn.setDrag(v_initial, true);
				
				addTimeDuration(1.0f / 50);
				
			} else {
			  v_initial.Normalize();
				switchState(State.aimBall);
			}
		} else if (currentState == State.aimBall) {
			if (canShoot()) {
        switchState(State.shootBall);
			
      } else if (!isTimeDurationReached()) {
        // Aim helper doubles the step, halving this stage to about 25 ticks.
        float speed = 1.0f / 50;
        if(GameConfig.aimHelper) {
          speed *= 2;
        }
        
				float p = addProgress(0.1f);
				// Points from the target to the pawn, opposite the shot direction.
				v_final = (b_soccerPawn.transform.position - shootTarget);
				v_final.Normalize();
				
				// Lerp shortens the vector mid-turn; Slerp keeps it unit length.
				if (isGoalie) {
				  v_final = Vector3.Lerp(v_initial, v_final, p);
				} else {
				  v_final = Vector3.Slerp(v_initial, v_final, p);
				}
        
				float maxDev = b_soccerPawn.getMaxDev();
				b_soccerPawn.setDrag(v_final * Mathf.Lerp(shootForce, maxDev, p), true);

				addTimeDuration(speed);
				
			} else {
			  // Carries the aim direction into adjustForce, which eases its length back to
			  // shootForce.
			  v_initial = v_final.normalized;
				switchState(State.adjustForce);
			}
		} else if (currentState == State.adjustForce) {
			if (canShoot()) {
        switchState(State.shootBall);
			
      } else if (!isTimeDurationReached()) {
				float maxDev = b_soccerPawn.getMaxDev();
				b_soccerPawn.setDrag(v_initial * Mathf.Lerp(maxDev, shootForce, addProgress(0.1f)), true);
				
				addTimeDuration(1.0f / 50);
				
			} else {
			  switchState(State.shootBall);
			}
		} else if (currentState == State.shootBall) {
			// Releases once and forgets the ball so the loss check stops; about ten 1/10 ticks
			// pass before idling.
			if (isTimeDurationReset()) {
				b_soccerPawn.stopDrag(true);
				focusBall = null;

        addTimeDuration(1.0f / 10);
			  
			} else if (!isTimeDurationReached()) {
				addTimeDuration(1.0f / 10);
				
			} else {
			  switchState(State.noBall);
			}
		}
	}
	
	/// <summary>
	/// Every transition zeroes both counters, so each stage starts its easing and timer from
	/// scratch.
	/// </summary>
	protected void switchState(State s)
	{
		resetProgress();
		resetTimeDuration();
		
		currentState = s;
	}
	
	/// <summary>
	/// Clamps shootForce to max deviation as a side effect before testing drag direction and
	/// length.
	/// </summary>
	protected bool canShoot()
	{
    if(shootForce > b_soccerPawn.getMaxDev()) {
      shootForce = b_soccerPawn.getMaxDev();
    }
	  
	  float devMag = b_soccerPawn.getActualDev().magnitude;
	  
	  Vector3 ballSoccer = (focusBall.transform.position - b_soccerPawn.transform.position);
	  ballSoccer.y = 0;
	  ballSoccer.Normalize();
	  	  
	  Vector3 target = (shootTarget - b_soccerPawn.transform.position);
	  target.y = 0;
	  target.Normalize();
	  
	  float dot = Vector3.Dot(target, ballSoccer);
  
    float angleErr = (isGoalie ? goalieShootAngleErr : soccerShootAngleErr);
    float forceErr = (isGoalie ? goalieShootForceErr : soccerShootForceErr);

	  // A dot of unit vectors is at most 1, so the angle test is dot > 1 - angleErr: 0.95 allows
	  // about 18 degrees, a goalie's 0.7 about 46. The drag length must also fall within forceErr
	  // of shootForce.
	  return (dot > 1 - angleErr && dot < 1 + angleErr
	  && devMag > shootForce - forceErr && devMag < shootForce + forceErr);
	}
}
