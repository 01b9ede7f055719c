/*
 * Ground ring that grows to the set radius while shown and shrinks away when hidden. Scaling is
 * eased each frame from the scale taken in Awake.
 */
using UnityEngine;

public class RadiusIndicator : Billboard
{
	protected float actualRadius;
	protected Vector3 v_initScale;
	protected bool drawRadius;
	
	protected float maxRadius = 1;
	
    protected override void Awake()
	{
		base.Awake();
		v_initScale = transform.localScale;
		setEnabled(false);
	}

	public void setCenter(Vector3 p)
	{
		p.y = fixedY;
		transform.position = p;
	}
	
	public void setRadius(float r)
	{
		maxRadius = r;
	}
	
	public void showRadius(bool b)
	{
		drawRadius = b;
	}
	
	/// <summary>
	/// Each frame closes 4 × deltaTime of the remaining gap; for example, max 1, current 0 and
	/// deltaTime 0.02 give 0.08. Shrinking stops at 0.01, and the next frame disables the renderer.
	/// The ring spins one way while growing and the other way while shrinking.
	/// </summary>
	protected void Update()
	{
		if(drawRadius)
		{
			if(!getEnabled()) setEnabled(true);
			if(actualRadius < maxRadius)
				actualRadius += (4 * Time.deltaTime * (maxRadius - actualRadius));
			else
				actualRadius = maxRadius;
			transform.localScale = v_initScale * actualRadius;
			transform.RotateAround(Vector3.up, Time.deltaTime / 2);
		}
		else if(actualRadius > 0.01f)
		{
			actualRadius -= (4 * Time.deltaTime * actualRadius);
			if(actualRadius < 0.01f) actualRadius = 0.01f;
			transform.localScale = v_initScale * actualRadius;
			transform.RotateAround(Vector3.up, -Time.deltaTime / 2);
		}
		else if(getEnabled())
		{
			setEnabled(false);
		}
	}
}
