/*
 * Animates a lightning bolt from a pool of particles emitted once on wake and then positioned by
 * hand. hitTarget places the bolt near a target point and opens a time window. Update bends the
 * particles along the line to the target with Perlin noise until the window closes, then collapses
 * and hides them.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour {
	protected Vector3 initPos;

	protected Vector3 target = Vector3.zero;
	public int zigs = 100;
	public float speed = 1f;
	public float scale =1f;
	public float duration = 1f;

	protected float posDelta = 10f;

	Perlin noise;
	float oneOverZigs;
	
	private Particle[] particles;
	private ParticleEmitter b_particleEmitter;

	/// <summary>
	/// Starts far in the past so Update stays idle until hitTarget is called.
	/// </summary>
	protected float spawnTime = -3600;

	protected void Awake () {
		initPos = this.transform.position;
		
		b_particleEmitter = GetComponent<ParticleEmitter>();
		noise = new Perlin ();
		oneOverZigs = 1f / zigs;
        b_particleEmitter.emit = false;
		b_particleEmitter.Emit(zigs);
		particles = b_particleEmitter.particles;
		b_particleEmitter.enabled = false;
		b_particleEmitter.renderer.enabled = false;
	}

	public void hitTarget(Vector3 pos)
	{
		if(b_particleEmitter != null)
		{
			Vector2 v = Random.insideUnitCircle;
			// The start point is random within posDelta of the target horizontally, at the height
			// the bolt had on wake.
			Vector3 v3 = new Vector3(v.x*posDelta + pos.x, initPos.y, v.y*posDelta + pos.z); 
			transform.position = v3;
			target = pos;
			spawnTime = Time.time + duration;
			b_particleEmitter.enabled = true;
			b_particleEmitter.renderer.enabled = true;
		}
	}

	protected void Update () {
		if ( spawnTime < Time.time)
		{
			// Runs once after the window closes: the particles are gathered onto the bolt, then
			// the emitter and renderer are hidden.
			if (b_particleEmitter.enabled)
			{
				Vector3 pos = this.transform.position;
				for (int i=0; i < particles.Length; i++)
				{
					particles[i].position = pos;
				}
				b_particleEmitter.particles = particles;
				b_particleEmitter.enabled = false;
				b_particleEmitter.renderer.enabled = false;
			}
			return;
		}
		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;
		
		for (int i=0; i < particles.Length; i++)
		{
			// Particle i sits at fraction i/zigs along the line, and its noise is scaled by the
			// same fraction. With 100 zigs, particle 50 is halfway and gets half of scale, while
			// particle 0 stays fixed at the bolt's position.
			Vector3 position = Vector3.Lerp(this.transform.position, target, oneOverZigs * i);	
			Vector3 offset = new Vector3(noise.Noise(timex + position.x, timex + position.y, timex + position.z), noise.Noise(timey + position.x, timey + position.y, timey + position.z), noise.Noise(timez + position.x, timez + position.y, timez + position.z));
			position += (offset * scale * (i * oneOverZigs));
			
			particles[i].position = position;
			particles[i].color = Color.white;
			particles[i].energy = 1.0f;
			
		}
		
		
		b_particleEmitter.particles = particles;		
	}
}
