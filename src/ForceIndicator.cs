/*
 * Power gauge for a kick: setForce picks one of the step textures by strength, turns the quad to
 * face away from the drag direction, and places it behind the center.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForceIndicator : Billboard
{
	
    public List<Texture> steps = new List<Texture>();
	
	protected Vector3 center;
	
	public float radiusMultiplier = 2;
	public float radiusMoveMultiplier = 0.25f;
	
	/*	MonoBehaviour */
	
	protected override void Awake()
	{
		base.Awake();
		setEnabled(false);
		center = transform.position;
	}
	
	/*	my functions	*/
	
	public void setCenter(Vector3 p)
	{
		center = p;
	}
	
	public void setForce(float scale, Vector3 direction)
	{
		// Strengths at or below 0.01 hide the gauge instead of drawing the lowest step.
		if(scale > 0.01f)
		{
			if(!getEnabled()) setEnabled(true);
			transform.rotation = Quaternion.LookRotation(-direction);
			// scale is expected in 0..1; with 5 textures and scale 0.6, RoundToInt(4 × 0.6 = 2.4)
			// picks index 2.
			b_renderer.material.mainTexture = steps[Mathf.RoundToInt((steps.Count - 1) * scale)];
			
			
			// The offset has a fixed part of radiusMultiplier and a part that grows with the raw
			// direction length, so stronger drags push the gauge farther out.
			Vector3 newPosition = center - direction.normalized * radiusMultiplier - direction * radiusMoveMultiplier;
			newPosition.y = fixedY; 
			transform.position = newPosition;
		}
		else if(getEnabled())
		{
			setEnabled(false);
		}
	}
}
