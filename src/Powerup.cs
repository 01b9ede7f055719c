/*
 * Controls a powerup pickup that sinks out of sight when a ball touches it and rises again after a
 * random 3 to 6 seconds of match time. A touching ball either causes a new ball to spawn, at a
 * one-in-three chance when the ball manager allows it, or receives a random mod. That mod is
 * started and then applied to the ball. Update drives hiding, the rise animation and the spin from
 * the scheduled spawn time.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
    protected MatchManager matchManager;

    protected Vector3       p_initial,p_hide;
    protected Vector3       v_scale;
    protected Vector3       v_ballPos   = new Vector3(0,.4f,0);

    protected float         newBallProb = 0.33f; // chance de spawnar Bolas ao inves de mods
    protected float         respawnMinInterval= 3;
    protected float         respawnMaxInterval= 6;
    protected float         startAniInterval= 0.5f;
    protected float         spawnTime   = -3600;

    protected void Awake()
    {
        matchManager = (MatchManager)FindObjectOfType(typeof(MatchManager));

        p_initial   = transform.position;
        // The hidden position is one unit below the resting one. Being at the resting position is
        // what OnTriggerStay treats as available.
        p_hide      = p_initial - new Vector3(0, 1, 0);
        v_scale     = transform.localScale;
    }

    protected void calcNextSpawn()
    {
        // Schedules the next respawn a uniform random 3 to 6 seconds ahead of the match clock.
        spawnTime = MatchManager.time + (respawnMinInterval + Random.value*(respawnMaxInterval-respawnMinInterval));
    }

    protected virtual void OnTriggerStay(Collider collider)
    {
        if (transform.position != p_initial) // quer dizer que está escondido
            return;

        BallPawn ballPawn = collider.gameObject.GetComponent<BallPawn>();

        if (ballPawn)
        {
            calcNextSpawn();

            // Calling Update right after scheduling hides the pickup in this same step, so later
            // contacts are rejected by the position check above.
            Update();

            // efeito
            // tenta gerar uma bola
            if (Random.value <= newBallProb && matchManager.getBallManager().canInstantiateBall())
            {
                // gera bola
                matchManager.getBallManager().instantiateBallAtNeutral();
            }
            else
            {
                // get the ballMod
                BallMod mod = BallMod.instantiateRandMod();
            
                // start the ballMod
                mod.start(ballPawn, MatchManager.time);

                // apply the mod
                ballPawn.applyMod(mod);
            }
        }
    }

    protected void Update()
    {
        float sTime = spawnTime;
        float cTime = MatchManager.time;
        if ( sTime > cTime)
        {
            if (sTime < cTime + startAniInterval)
            {
                // During the last half second before respawn, disp rises from 0 to 1. With 0.25
                // seconds left it is 0.5, so the pickup is halfway up at half size.
                float disp = 1-(sTime-cTime)/startAniInterval;

                transform.position = Vector3.Lerp(p_hide, p_initial, disp);
                transform.localScale = disp * v_scale;
            }
            else if (transform.position != p_hide)
            {
                // FX
                matchManager.getFXManager().fxPowerupTaken(this);

                transform.position = p_hide;
                transform.localScale = Vector3.zero;
            }
        }
        else if (transform.position != p_initial)
        {
            // Once the spawn time has passed, the pickup snaps back fully, which makes it
            // available to balls again.
            transform.position = p_initial;
            transform.localScale = v_scale;

            // FX
            matchManager.getFXManager().fxPowerupRepawn(this);
        }

        // rotaciona continuo
        transform.rotation = Quaternion.AngleAxis(cTime*100,Vector3.up);
    }
}
