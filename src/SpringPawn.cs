/*
 * Simulates a pawn that tilts like a spring. While dragged, its rotation follows the drag vector
 * clamped to maxDev; when released, it swings back to upright through a damped spring stepped each
 * physics update. The ai flag on the drag methods skips the onStartDrag, onDrag and onStopDrag
 * hooks that subclasses override, and makes setDrag use the vector unchanged.
 */
using UnityEngine;

public class SpringPawn : MonoBehaviour, DragInterface
{
    // variables
    public float deviationMargin= 0.1f;
    public float springForce    = 0.4f;
    public float dampering      = 0.2f;
    public float sleep          = 0.00001f;

    protected Rigidbody     b_rigidbody;
    protected Collider      b_boxCollider;
    protected Collider      b_sphereCollider;

    protected float d_height;
    protected Vector3 v_actualDev;
    protected float maxDev;

    protected bool isDragged;

    protected float d_dragDevNormalized;

    protected Vector3 v_dynamicDev  = new Vector3();
    protected Vector3 v_speed       = new Vector3();

    protected virtual void Awake()
    {
        b_rigidbody = gameObject.GetComponent<Rigidbody>();
        b_boxCollider = gameObject.GetComponent<BoxCollider>();
        b_sphereCollider = gameObject.GetComponent<SphereCollider>(); 

        // Height runs from the sphere's bottom to the box's top. With a positive margin, the
        // deviation limit stays below it, so the square root in applyDragRotation keeps a positive
        // argument.
        d_height = b_boxCollider.bounds.max.y - b_sphereCollider.bounds.min.y;
        maxDev = d_height - deviationMargin;
    }

    public float getMaxDev()
    {
        return maxDev;
    }

    public Vector3 getActualDev()
    {
        return v_actualDev;
    }

    public void startDrag()
    {
        startDrag(false);
    }

    public void setDrag(Vector3 v)
    {
        setDrag(v, false);
    }

    public void stopDrag()
    {
        stopDrag(false);
    }

    public void startDrag(bool ai)
    {
        if (isDragged)
            return;

        isDragged = true;

        // reset v_speed
        v_speed = Vector3.zero;
            
        if(!ai)
            onStartDrag();
    }
     
    // v -> drag + deviation
    public void setDrag( Vector3 v, bool ai)
    {
        if( !isDragged)
            return;

        if (!ai)
        {
            // A player drag adds the spring deviation left over from a previous release to the
            // input.
            Vector3 vv = v + v_dynamicDev;
            applyDragRotation(vv);
            onDrag(vv);

        }
        else
            applyDragRotation(v);
    }

    public void stopDrag( bool ai)
    {
        if (!isDragged)
            return;

        // Release starts the spring from the current deviation, with speed equal to minus the
        // deviation times springForce.
        v_dynamicDev = v_actualDev;
        v_speed = -v_dynamicDev * springForce;

        isDragged = false;

        if (!ai)
            onStopDrag();
    }

    protected virtual void onStartDrag()
    {

    }

    protected virtual void onDrag( Vector3 drag)
    {
    }

    protected virtual void onStopDrag()
    {
    }

    protected virtual void applyDragRotation(Vector3 v)
    {
        float mag = v.magnitude;

        if (mag == 0)
        {
            b_rigidbody.transform.eulerAngles = new Vector3();
            return;
        }
        if (mag > maxDev)
        {
            v.Normalize();
            v *= maxDev;
            mag = maxDev;
        }

        d_dragDevNormalized = mag / maxDev; 

        v_actualDev = v;        // v = 1 * (x,0,z)

        // Gives the tilt vector length d_height with horizontal part v. With d_height 1 and v =
        // (0.6, 0, 0), y is 0.8 and the pawn leans about 37 degrees.
        v.y = Mathf.Sqrt(d_height*d_height - mag*mag);
        
        Quaternion diffQuat = Quaternion.FromToRotation(Vector3.up*d_height,v);

        b_rigidbody.transform.eulerAngles = diffQuat.eulerAngles;
    }
    
    protected virtual void FixedUpdate()
    {
        // evolui as variações até ficar na posição neutra
        if (!isDragged && (v_dynamicDev.x != 0 || v_dynamicDev.z != 0))
        {
            // evolui
            v_dynamicDev += v_speed;
            // Damped spring step: with deviation 1, springForce 0.4 and dampering 0.2, the first
            // step gives 1 - 0.4 = 0.6, damped to 0.48. Speed then becomes -0.4 - 0.192 = -0.592.
            v_dynamicDev -= dampering * v_dynamicDev;

            // sleep
            if (Mathf.Abs(v_dynamicDev.x) < sleep && Mathf.Abs(v_dynamicDev.z) < sleep && Mathf.Abs(v_speed.x) < sleep && Mathf.Abs(v_speed.z) < sleep)
            {
                // When deviation and speed are both tiny on X and Z they are zeroed, which ends
                // the loop through the condition above.
                v_speed.x = 0;
                v_speed.z = 0;
                v_dynamicDev.x = 0;
                v_dynamicDev.z = 0;
            }

            // aplica a deviation
            applyDragRotation(v_dynamicDev);

            // append new speed
            v_speed -= v_dynamicDev * springForce;
        }
    }
}
