// Stand-in for Unity 4's physics and camera: colliders with world-space bounds, rigidbodies that hold values, a box raycast, an orthographic camera. No simulation.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 localCenter { get { return Vector3.zero; } }
		internal virtual Vector3 localSize { get { return Vector3.zero; } }

		// Position + center, size scaled by localScale (rotation and parents' scale ignored).
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.localScale, size = localSize;
				return new Bounds(transform.position + localCenter, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 localCenter { get { return center; } }
		internal override Vector3 localSize { get { return Vector3.one * (2 * radius); } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public class Collision
	{
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }

		// Engine's part (for the example):
		public Collision(Collider other) { collider = other; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		// The nearest enabled collider box on an active object on a masked layer that the ray enters (from outside) within distance.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					float t;
					if (col == null || col.destroyed || !col.enabled || !Enter(ray, col.bounds, out t) || t > distance || t >= best) continue;
					best = t;
					hitInfo.collider = col;
					hitInfo.point = ray.GetPoint(t);
				}
			}
			return hitInfo.collider != null;
		}

		// Slab test: the distance at which the ray enters the box; false when it misses or starts inside.
		static bool Enter(Ray ray, Bounds b, out float enter)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < lo || oi > hi) { enter = 0; return false; }
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			enter = near;
			return near <= far && near >= 0;
		}
	}

	public class Camera : Behaviour
	{
		public float fov = 60;
		public float orthographicSize = 10;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.enabled) return c;
				return null;
			}
		}

		// Orthographic along the camera's forward; half the screen height spans orthographicSize.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Quaternion r = transform.rotation;
			float half = Screen.height / 2f;
			Vector3 origin = transform.position + r * Vector3.right * ((position.x - Screen.width / 2f) / half * orthographicSize)
				+ r * Vector3.up * ((position.y - half) / half * orthographicSize);
			return new Ray(origin, r * Vector3.forward);
		}

		// The inverse of ScreenPointToRay; z is the distance along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 d = position - transform.position;
			float half = Screen.height / 2f;
			return new Vector3(Vector3.Dot(d, r * Vector3.right) / orthographicSize * half + Screen.width / 2f,
				Vector3.Dot(d, r * Vector3.up) / orthographicSize * half + half, Vector3.Dot(d, r * Vector3.forward));
		}
	}
}
