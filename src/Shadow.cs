/*
 * Ground shadow that follows a transform at fixedY and fades as the object rises.
 */
using UnityEngine;

public class Shadow : Billboard
{
	public float maxDist = 8;
	
	public void align(Transform t)
	{
		Vector3 p = t.position;
		// The shadow fades linearly over maxDist; for example, 4 units above fixedY with maxDist 8
		// gives alpha 0.5, clamped to 0..1.
		float alpha = 1 - ((p.y - fixedY) / maxDist);
		if(alpha > 1) alpha = 1;
		else if(alpha < 0) alpha = 0;
		initColor.a = alpha;
		b_renderer.material.color = initColor;
		
		p.y = fixedY;
		transform.position = p;
		transform.localScale = t.localScale;
	}
	
	/// <summary>
	/// Moves the shadow only, leaving alpha and scale unchanged.
	/// </summary>
	public void align(Vector3 p)
	{
		p.y = fixedY;
		transform.position = p;
	}
}
