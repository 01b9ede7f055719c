// Stand-in for the Perlin noise helper (Unity's procedural examples): smooth 3-D gradient noise.
public class Perlin
{
	readonly int[] perm = new int[512];

	public Perlin()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		System.Random rng = new System.Random(1234);   // fixed table: the same noise in every run
		for (int i = 255; i > 0; i--) { int j = rng.Next(i + 1); int t = p[i]; p[i] = p[j]; p[j] = t; }
		for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
	}

	/// <summary>Gradient noise at (x, y, z), smooth, roughly -1..1, 0 at whole-number points.</summary>
	public float Noise(float x, float y, float z)
	{
		int X = (int)System.Math.Floor(x) & 255, Y = (int)System.Math.Floor(y) & 255, Z = (int)System.Math.Floor(z) & 255;
		x -= (float)System.Math.Floor(x); y -= (float)System.Math.Floor(y); z -= (float)System.Math.Floor(z);
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int A = perm[X] + Y, AA = perm[A] + Z, AB = perm[A + 1] + Z;
		int B = perm[X + 1] + Y, BA = perm[B] + Z, BB = perm[B + 1] + Z;
		return Lerp(w,
			Lerp(v, Lerp(u, Grad(perm[AA], x, y, z), Grad(perm[BA], x - 1, y, z)),
			        Lerp(u, Grad(perm[AB], x, y - 1, z), Grad(perm[BB], x - 1, y - 1, z))),
			Lerp(v, Lerp(u, Grad(perm[AA + 1], x, y, z - 1), Grad(perm[BA + 1], x - 1, y, z - 1)),
			        Lerp(u, Grad(perm[AB + 1], x, y - 1, z - 1), Grad(perm[BB + 1], x - 1, y - 1, z - 1))));
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
	static float Lerp(float t, float a, float b) { return a + t * (b - a); }

	// Dot product with one of 12 edge directions of a cube.
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y, v = h < 4 ? y : h == 12 || h == 14 ? x : z;
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}
