/*
 * Player-controlled pawn on a spring. It attracts nearby balls, kicks them on contact while
 * springing back, and slides toward a clamped offset from its start. On wake it registers with the
 * ball manager as an attractor, and it unregisters on disable. Its shadow, force indicator and
 * radius indicator follow its position and drag. SpringPawn's drag methods call the hooks it
 * overrides to update the indicators and play spring sounds. Movement is set through setMove and
 * stopMove and applied one step per physics update.
 */
using UnityEngine;

public class SoccerPawn : SpringPawn, AttractorInterface
{
    /// <summary>
    /// Largest distance moved per physics step toward the destination on each axis.
    /// </summary>
    public const float dragSpeedX = 0.2f;
    public const float dragSpeedZ = 0.1f;

    protected MatchManager  matchManager;

    protected Team team;
    public int teamID;

    // move
    protected Vector3 p_initialPosition;
    protected Vector3 v_move;
    protected Vector3 v_lastMove;

    // sombra
    public GameObject prefabShadow;
    protected Shadow shadow;

    // force indicator
    public GameObject prefabForceIndicator;
    protected ForceIndicator forceIndicator;

    // radius indicator
    public GameObject prefabRadiusIndicator;
    protected RadiusIndicator radiusIndicator;

    /// <summary>
    /// Time of the last kick. Starting in the past lets the first contact kick at once.
    /// </summary>
    protected float lastShoot = -3600;

    // attractor
    protected float radius = 5;
    protected float attractForce = 0.4f;
    public float    skillAttractForce  = 0.5f; // 0 - 1
    public float    skillAttractRadius = 0.5f; // 0 - 1

    // kick
    protected float kickForce = 20.0f;
    public float    skillKickForce = 0.5f;

    // move
    protected float deltaMoveX = 4.0f;
    protected float deltaMoveZ = 0.5f;

    public float    skillHealthPoints   = 0.5f; // 0 - 1
    public float    skillStaminaPoints  = 0.5f; // 0 - 1
    public float    skillPrecision      = 0.5f; // 0 - 1

    protected Vector3 shadowOffset  = Vector3.zero;

    // AimHelper
    protected float aimHelperDistDev = 1;
    protected float aimHelperForce = 1;
    protected float aimHelperMaxYDiff = 1;
 
    protected override void Awake()
    {
        base.Awake();

        matchManager = (MatchManager)FindObjectOfType(typeof(MatchManager));

        if (GameConfig.shadowSoccer)
        {
            GameObject goShadow = (GameObject)Instantiate(prefabShadow, transform.position, transform.rotation);
            shadow = goShadow.GetComponent<Shadow>();
            shadow.align(transform.position);
        }

        GameObject goForceIndicator = (GameObject)Instantiate( prefabForceIndicator, transform.position, Quaternion.identity);
        forceIndicator = goForceIndicator.GetComponent<ForceIndicator>();
        forceIndicator.setCenter(transform.position);

        GameObject goRadiusIndicator = (GameObject)Instantiate( prefabRadiusIndicator, transform.position, Quaternion.identity);
        radiusIndicator = goRadiusIndicator.GetComponent<RadiusIndicator>();
        radiusIndicator.setRadius( radius);
        radiusIndicator.setCenter(transform.position);

        // Every move target is an offset from this point.
        p_initialPosition = transform.position;

        matchManager.getBallManager().addAttractor(this);
    }

    protected void OnDisable()
    {
        MatchManager mm = (MatchManager)FindObjectOfType(typeof(MatchManager));
        // Looks the manager up again and skips unregistering when none is found.
        if (mm)
            mm.getBallManager().removeAttractor(this);

        if (shadow)
            Destroy(shadow.gameObject);
    }

    public void setTeam(Team t)
    {
        team = t;
    }

    public Team getTeam()
    {
        return team;
    }

    public Vector3 calcAttracting(BallPawn ball)
    {
        Vector3     v = transform.position;
        Vector3     a = v - ball.transform.position;
        float magnitude = a.magnitude;

        // Inside the radius the pull grows as the ball gets closer. Radius 5 at distance 2 gives f
        // = 1.5 and a force of 0.6 toward the pawn; at distance 5 or more nothing is applied.
        if (radius > magnitude)
        {
            a.Normalize();
            
            float f = (radius - magnitude)/magnitude;

            // The attraction is computed before a is flattened and rotated below, so the aim
            // helper never changes the returned force.
            Vector3 ret = a*(attractForce*f);

            // intensity
            if(GameConfig.aimHelper && isDragged)
            {
                if(Mathf.Abs(ball.transform.position.y - transform.position.y) < aimHelperMaxYDiff) // test (tries to fix the air plays)
                {
                    a.y = 0.0f;

                    // distDeviation test
                    float invertedDistDevInt = magnitude/aimHelperDistDev;  // usually is 1
                    // The distance factor peaks at 1 when the distance equals aimHelperDistDev and
                    // falls off linearly on either side. With the default of 1, distance 0.5 or
                    // 1.5 gives 0.5, and distance 2 or more gives 0.
                    if(invertedDistDevInt > 1 )             // if dist is bigger then distDeviation 
                            invertedDistDevInt = 2-invertedDistDevInt;      // decrease
                    if(invertedDistDevInt < 0)              // fix if number is negative
                            invertedDistDevInt = 0;

                         // dragDeviation test
                    float dragDevInt = Vector3.Angle(a, v_actualDev)/180;
                    if(dragDevInt > 1 )
                            dragDevInt = 1;

                    // Strength is the product of the drag amount, the distance factor, the angle
                    // between ball direction and drag divided by 180 degrees, and aimHelperForce.
                    float intensity = d_dragDevNormalized * invertedDistDevInt * dragDevInt * aimHelperForce;
                    // Rotates the flattened direction 90 degrees in the XZ plane. The ball is then
                    // moved directly sideways, on the side chosen by the sign of its dot product
                    // with the drag deviation.
                    float oldA = a.x;
                    a.x = -a.z;
                    a.z = oldA;
                    ball.transform.position += (Vector3.Dot(a,v_actualDev) < 0) ? intensity*a : -intensity*a;
                }  
            }
            return ret;
        }

        return Vector3.zero;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        updateMove();
    }

    protected void Update()
    {
        // deslocar sombra
        if (shadow)
            shadow.align(transform.position + shadowOffset);
    }

    protected void OnCollisionStay(Collision collision)
    {
        // Kicks only while the spring is moving after a release, and at most once per half second
        // of game time.
        if (Time.time > (lastShoot+0.5f) && v_speed != Vector3.zero)
        {
            // a collision with the ball
            BallPawn ballPawn = collision.gameObject.GetComponent<BallPawn>();
            if (ballPawn)
            {
                // calc dir shot
                Vector3 dir = ballPawn.transform.position - transform.position;
                Vector3 speed = v_speed.normalized;
                dir.Normalize();
                float dot = Vector3.Dot(speed, dir);

                // The ball must lie ahead of the spring's motion. Force grows with how well they
                // line up and how fast the spring moves: dot 0.5, speed 0.4 and kickForce 20 give
                // an impulse of 4.
                if (dot > 0)
                {
                    float mag = v_speed.magnitude;
                    dir = dir*dot*mag*kickForce;

                    ballPawn.kick(dir, this);

                    // FX
                    matchManager.getFXManager().fxKick(this, dir.magnitude);

                    lastShoot = Time.time;
                }
            }
        }
    }

    public void startMove()
    {

    }

    public void setMove( Vector3 v)
    {
        v.y = 0;

        // move is acumulative
        v = v + v_lastMove;

        // Clamps the offset: with v_lastMove.x at 2 and an input of 3, x becomes 5 and is cut to
        // deltaMoveX, 4.
        if (v.x > deltaMoveX)
            v.x = deltaMoveX;
        else if (v.x < -deltaMoveX)
            v.x = -deltaMoveX;

        if (v.z > deltaMoveZ)
            v.z = deltaMoveZ;
        else if (v.z < -deltaMoveZ)
            v.z = -deltaMoveZ;

        v_move = v;
    }

    protected virtual void updateMove()
    {
        Vector3 vDest   = getDestMove();
        Vector3 v       = transform.position; // v is a new var for transform.position to PERFORMANCE
            
        // Steps toward the destination by a fixed amount per axis and snaps when within one step.
        // A 1 unit X gap therefore takes five physics steps. The indicators are moved along with
        // the pawn.
        if (vDest.x != v.x || vDest.z != v.z)
        {
            if (Mathf.Abs(vDest.x - v.x) <= dragSpeedX)
                v.x = vDest.x;
            else if (v.x < vDest.x)
                v.x += dragSpeedX;
            else
                v.x -= dragSpeedX;
            
            if (Mathf.Abs(vDest.z - v.z) <= dragSpeedZ)
                v.z = vDest.z;
            else if (v.z < vDest.z)
                v.z += dragSpeedZ;
            else
                v.z -= dragSpeedZ;

            transform.position = v;
            forceIndicator.setCenter(v);
            radiusIndicator.setCenter(v);
        }
    }

    public void stopMove()
    {
        // Stores the offset actually reached as the base that the next setMove adds to.
        v_move = transform.position - p_initialPosition;
        v_lastMove = v_move;
    }

    public Vector3 getDestMove()
    {
        return p_initialPosition + v_move;
    }

    protected override void applyDragRotation(Vector3 v)
    {
        base.applyDragRotation(v);
        // deslocar sombra
        if (shadow)
        {
            // The shadow shifts by a fifth of the horizontal drag deviation.
            shadowOffset.x = v_actualDev.x / 5;
            shadowOffset.z = v_actualDev.z / 5;

            shadow.align(transform.position + shadowOffset);
        }
    }

    protected override void onStartDrag()
    {
        base.onStartDrag();

        // sounds
        matchManager.getFXManager().fxSoccerSpringStretch(this);

    }

    protected override void onDrag(Vector3 drag)
    {
        base.onDrag(drag);

        // forceIndicator
        forceIndicator.setForce( d_dragDevNormalized, v_actualDev);
        radiusIndicator.showRadius(true);
    }

    protected override void onStopDrag()
    {
        base.onStopDrag();

        // forceIndicator
        forceIndicator.setEnabled(false);
        radiusIndicator.showRadius(false);

        // sounds
        matchManager.getFXManager().fxSoccerSpringRelease(this);
    }
}
