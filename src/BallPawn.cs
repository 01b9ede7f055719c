/*
 * Drives one ball in the match. On wake it caches its renderer, trail and rigidbody, records its
 * starting scale and mass, and adds itself to the ball manager's list; it removes itself again
 * when disabled. Each physics step adds the manager's attraction to its velocity and advances its
 * active size and weight mods. The mod factors rescale the transform, the mass and the tint. Pawns
 * push the ball through kick, which remembers the kicker and lengthens the trail with speed.
 * Collision, powerup and removal events are passed to the FX manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallPawn : MonoBehaviour
{
    public Color    colorLight;
    public Color    colorHeavy;

    /// <summary>
    /// Seconds of trail per unit of speed after a kick. At speed 10 the trail lasts 0.5 seconds
    /// before Update starts shrinking it.
    /// </summary>
    protected float maxTrailTime = 0.05f;

    /// <summary>
    /// Pawn that delivered the most recent kick, returned by getLastSoccer. It stays null until the
    /// first kick.
    /// </summary>
    protected SoccerPawn    lastSoccer;

    protected BallManager   ballManager;
    protected FXManager     fxManager;

    protected TrailRenderer b_trailRenderer;
    protected Material      b_material;
    protected Rigidbody     b_rigidbody;

    /// <summary>
    /// Baselines captured in Awake. The size and weight formulas multiply from these, so successive
    /// mods do not compound on each other.
    /// </summary>
    protected Vector3       v_initialLocalScale;

    // modificadores de tamanho
    public float factorModBig       = 0.5f;
    public float factorModSmall     = -0.5f;

    protected float s_initialMass;
    /// <summary>
    /// Mod factors set through the setScale methods. Zero means that mod has no effect.
    /// </summary>
    protected float scaleBig;
    protected float scaleSmall;

    // modificadores de peso
    public float factorModHeavy     = 0.25f;
    public float factorModLight     = -0.25f;

    protected float scaleHeavy;
    protected float scaleLight;

    // sombra
    public GameObject   prefabShadow;
    protected Shadow    shadow;

    // se colidiu com algum gol
    public bool goalBall;

    /// <summary>
    /// Active mods, with at most one per mod type because applyMod takes out a matching entry
    /// before appending. The last entry is the most recently applied.
    /// </summary>
    protected List<BallMod> ballMods                = new List<BallMod>();

    protected void setModDefaults()
    {
        scaleBig = 0;
        scaleSmall = 0;
        scaleHeavy = 0;
        scaleLight = 0;
    }

    protected void Awake()
    {
        MatchManager matchManager  = (MatchManager)FindObjectOfType(typeof(MatchManager));
        ballManager                = matchManager.getBallManager();
        fxManager                  = matchManager.getFXManager();

        if (GameConfig.shadowBall)
        {
            GameObject goShadow     =(GameObject)Instantiate(prefabShadow,transform.position,transform.rotation);
            shadow                  = goShadow.GetComponent<Shadow>();
        }

        b_material          = GetComponent<MeshRenderer>().material;
        b_trailRenderer     = GetComponent<TrailRenderer>();
        // The trail starts hidden, and only kick gives it a positive length.
        b_trailRenderer.time= 0;

        b_rigidbody         = gameObject.GetComponent<Rigidbody>();

        // Scale and mass are read here, before setModDefaults and before any mod is applied, so
        // the baselines never include a mod.
        v_initialLocalScale = transform.localScale;

        s_initialMass       = b_rigidbody.mass;

        setModDefaults();

        // ballManager load
        ballManager.getBalls().Add(this);

        // FX
        fxManager.fxSpawn(this);
    }

    public SoccerPawn getLastSoccer()
    {
        return lastSoccer;
    }

    protected void OnDisable()
    {
        // The ball leaves the manager's list first. goalBall is set when a gate trigger is
        // entered, and it picks the goal effect over the plain destroy effect.
        ballManager.getBalls().Remove(this);

        // FX
        if (goalBall)
            fxManager.fxGoal(this);
        else
            fxManager.fxBallDestroy(this);

        if (shadow)
            Destroy(shadow.gameObject);
    }

    // impõe a força inicial da bola
    public void setInitialVelocity()
    {
        b_rigidbody.velocity = getInitialVelocity();
    }

    // retorna o fator do mod de bola grande
    public float getScaleBig()
    {
        return scaleBig;
    }

    public float getScaleSmall()
    {
        return scaleSmall;
    }

    public float getScaleHeavy()
    {
        return scaleHeavy;
    }

    public float getScaleLight()
    {
        return scaleLight;
    }

    // define o fator do mod de bola grande
    public void setScaleBig( float s)
    {
        scaleBig = s;
        applySizeScale();
    }

    public void setScaleSmall( float s)
    {
        scaleSmall = s;
        applySizeScale();
    }

    public void setScaleHeavy( float s)
    {
        scaleHeavy = s;
        applyWeightScale();
    }

    public void setScaleLight( float s)
    {
        scaleLight = s;
        applyWeightScale();
    }

    // aplica mod de tamanho
    protected void applySizeScale()
    {
        // Each factor changes the scale linearly. scaleBig 1 with factorModBig 0.5 gives 1.5 times
        // the initial scale, and scaleSmall 1 with -0.5 gives 0.5 times; both at 1 cancel back to
        // 1. The shadow is realigned afterwards.
        transform.localScale = (1 + scaleBig*factorModBig + scaleSmall*factorModSmall) * v_initialLocalScale;

        if (shadow)
            shadow.align(transform);
    }

    // aplica mod de peso
    protected void applyWeightScale()
    {
        // Mass follows the same linear rule: scaleLight 1 with factorModLight -0.25 gives 0.75
        // times the initial mass. A result below 1 tints toward colorLight by scaleLight,
        // otherwise toward colorHeavy by scaleHeavy. With both at zero the material is white.
        float weightScale = 1 + scaleHeavy*factorModHeavy + scaleLight*factorModLight;
        b_rigidbody.mass = weightScale*s_initialMass;

        if ( weightScale < 1 )
            b_material.color = Color.Lerp(Color.white, colorLight,scaleLight);
        else
            b_material.color = Color.Lerp(Color.white, colorHeavy,scaleHeavy);
    }

    protected Vector3 getInitialVelocity()
    {
        // Rotates the X axis by a random angle around the vertical axis. The result is a
        // horizontal unit vector, so every initial launch has speed 1.
        Quaternion quat = Quaternion.AngleAxis(Random.value * 360, Vector3.up);
        return quat * Vector3.right;
    }

    public virtual void kick(Vector3 v, SoccerPawn soccer)
    {
        lastSoccer = soccer;

        // The impulse is divided by mass, so a heavy-modded ball gains less speed from the same
        // kick. The trail length then follows the resulting total speed, not the kick alone.
        b_rigidbody.velocity += v / b_rigidbody.mass;

        b_trailRenderer.time = maxTrailTime*b_rigidbody.velocity.magnitude;
    }

    protected void Update()
    {
        // deslocar sombra
        if (shadow)
            shadow.align(transform);

        // diminuir o tamanho do rastro
        if (b_trailRenderer.time != 0)
        {
            // Shortens the trail each frame by an amount taken from the game clock. It clamps at
            // zero so the check above stops further work.
            b_trailRenderer.time -= Time.time/2000;
            if (b_trailRenderer.time < 0)
                b_trailRenderer.time = 0;
        }
    }

    protected virtual void FixedUpdate()
    {
        // Attraction is divided by mass, like a kick. The mods are updated after the velocity
        // change.
        b_rigidbody.velocity += ballManager.calcAttracting(this) / b_rigidbody.mass;

        // mods
        calcMods();
    }

    public void applyMod( BallMod ballMod)
    {
        applyMod(ballMod, true);
    }

    public void applyMod( BallMod ballMod, bool useExtend)
    {
        // Looks for an active mod of the same type. A match is taken out of the list and either
        // extended from the current match time or given the incoming mod's start time; the
        // incoming object is then not stored. Before appending, the entry now last in the list is
        // ended at the current match time.
        int index = -1;
        for( int i=0; i<ballMods.Count; i++)
        {
            if( ballMod.getModType() == ballMods[i].getModType())
            {
                index = i;
                break;
            }
        }

        BallMod mod = null;

        if( index >= 0)
        {
            mod = ballMods[index];
            ballMods.RemoveAt(index);
            if( useExtend)
                mod.extend(MatchManager.time);
            else
                mod.setStartTime(ballMod.getStartTime());
        }
        else
            mod = ballMod;

        // recalcula o start time caso o mod anterior ainda nao tenha acabado
        if( ballMods.Count > 0)
            ballMods[ballMods.Count-1].end(MatchManager.time);

        // append
        ballMods.Add( mod);

        // FX
        switch (mod.getModType())
        {
            // Plays the powerup effect for the applied type. Any other type plays nothing here.
            case BallMod.ModType.ModBig:
                fxManager.fxPowerupBig(this);
                break;
            case BallMod.ModType.ModSmall:
                fxManager.fxPowerupSmall(this);
                break;
            case BallMod.ModType.ModLight:
                fxManager.fxPowerupLight(this);
                break;
            case BallMod.ModType.ModHeavy:
                fxManager.fxPowerupHeavy(this);
                break;
        }
    }

    // atualiza os mods
    protected void calcMods()
    {
        // The index advances only when a mod survives its update, so removing an entry does not
        // skip the one that slides into its place.
        int i = 0;
        while( i < ballMods.Count)
        {
            if( !ballMods[i].update( MatchManager.time))
            {
                ballMods.RemoveAt(i);
                fxManager.fxPowerupDeactivate(this);
            }
            else
                i++;
        }
    }

    public void removeMods()
    {
        // Factors are reset and scale and mass reapplied only when something was active. This
        // returns the ball to its initial size, mass and white tint.
        if( ballMods.Count > 0)
        {
            ballMods.Clear();
            setModDefaults();
            applySizeScale();
            applyWeightScale();
        }
    }

    /// <summary>
    /// Both of these helpers return 0 when no mod is active.
    /// </summary>
    protected float getLastModStartTime()
    {
        if (ballMods.Count > 0)
            return ballMods[ballMods.Count - 1].getStartTime();
        return 0;
    }

    protected int getLastModType()
    {
        if (ballMods.Count > 0)
            return (int)ballMods[ballMods.Count - 1].getModType();
        return 0;
    }


    protected void OnCollisionEnter( Collision collision)
    {
        // FX HIT
        switch( collision.gameObject.layer)
        {
            // Only these three layers trigger a hit effect; collisions on any other layer play
            // nothing.
            case 9: // floor
                fxManager.fxBallHitFloor(this);
                break;
            case 8: // soccer
                fxManager.fxBallHitSoccer(this);
                break;
            case 13: // band
                fxManager.fxBallHitBand(this);
                break;
        }
    }
}
