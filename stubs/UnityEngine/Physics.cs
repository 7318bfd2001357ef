// Stand-in for Unity 4's physics: queries only, no simulation. A collider is a box around its transform;
// Raycast, Linecast and OverlapSphere test those boxes; Rigidbody keeps its values and forces change its
// velocities. Collisions and triggers are not detected: the host sends those messages (see Host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints
	{
		None = 0, FreezeRotation = 112
	}

	public enum CollisionDetectionMode
	{
		Discrete, ContinuousDynamic
	}

	public enum TransparencySortMode
	{
		Default, Orthographic
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int (LayerMask mask) => mask.value;
		public static implicit operator LayerMask (int value) => new LayerMask { value = value };
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public class Collision
	{
		internal Collision (Collider collider) => this.collider = collider;
		public Collider collider { get; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>
		/// Unity tests each collider's real shape; this stub treats every collider other than
		/// BoxCollider as a unit box centred on its transform and scaled by lossyScale.
		/// </summary>
		internal virtual Vector3 boxCenter => Vector3.zero;
		internal virtual Vector3 boxSize => Vector3.one;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 boxCenter => center;
		internal override Vector3 boxSize => size;
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
	}

	public class WheelCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public float motorTorque { get; set; }

		public bool isGrounded => GetGroundHit (out WheelHit _);

		public bool GetGroundHit (out WheelHit hit)
		{
			// Unity grounds a wheel through its simulated suspension; here each call casts one ray
			// down the transform's up axis, radius plus suspensionDistance long, skipping
			// colliders under the wheel's own root.
			bool found = Physics.Cast (new Ray (transform.position, -transform.up), radius + suspensionDistance, Physics.DefaultRaycastLayers, transform.root, out RaycastHit h);
			hit = new WheelHit { point = h.point, normal = h.normal, collider = h.collider };
			return found;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7;
		public Vector3 centerOfMass { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		/// <summary>
		/// Unity returns true for a body the simulation has put to sleep; this stub always returns
		/// false, and WakeUp does nothing.
		/// </summary>
		public bool IsSleeping () => false;

		public void WakeUp ()
		{
		}

		public void AddForce (Vector3 force)
		{
			// Unity's default ForceMode.Force is applied during the next physics step; this stub
			// adds force / mass × fixedDeltaTime to velocity at once, and AddTorque below ignores
			// the inertia tensor.
			if (!isKinematic)
				velocity += force / mass * Time.fixedDeltaTime;
		}

		public void AddTorque (Vector3 torque)
		{
			if (!isKinematic)
				angularVelocity += torque * Time.fixedDeltaTime;
		}

		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 away = transform.position - from;
			float falloff = 1 - Mathf.Clamp01 (Vector3.Distance (transform.position, explosionPosition) / explosionRadius);
			AddForce (away.normalized * explosionForce * falloff);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public TransparencySortMode transparencySortMode { get; set; }

		public static Camera main {
			get {
				foreach (GameObject go in Engine.scene)
					if (go.tag == "MainCamera" && go.camera && go.camera.enabled)
						return go.camera;
				return null;
			}
		}

		// A ray from the camera through a screen point (bottom-left origin).
		public Ray ScreenPointToRay (Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			float u = 2 * position.x / Screen.width - 1, v = 2 * position.y / Screen.height - 1;
			Transform t = transform;
			float tan = (float)Math.Tan (fieldOfView * Mathf.Deg2Rad / 2);
			return new Ray (t.position, t.rotation * new Vector3 (u * tan * aspect, v * tan, 1));
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3 (0, -9.81f, 0);

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance) => Cast (ray, distance, DefaultRaycastLayers, null, out hitInfo);
		public static bool Raycast (Vector3 origin, Vector3 direction, float distance) => Cast (new Ray (origin, direction), distance, DefaultRaycastLayers, null, out RaycastHit _);
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) => Cast (new Ray (origin, direction), distance, layerMask, null, out hitInfo);

		public static bool Linecast (Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) => Cast (new Ray (start, end - start), Vector3.Distance (start, end), layerMask, null, out hitInfo);

		public static Collider[] OverlapSphere (Vector3 position, float radius)
		{
			var found = new List<Collider> ();
			foreach (Collider c in Colliders (DefaultRaycastLayers)) {
				Vector3 half = HalfSize (c), local = Quaternion.Inverse (c.transform.rotation) * (position - c.transform.TransformPoint (c.boxCenter));
				Vector3 closest = new Vector3 (Mathf.Clamp (local.x, -half.x, half.x), Mathf.Clamp (local.y, -half.y, half.y), Mathf.Clamp (local.z, -half.z, half.z));
				if ((local - closest).magnitude <= radius)
					found.Add (c);
			}
			return found.ToArray ();
		}

		static IEnumerable<Collider> Colliders (int layerMask)
		{
			foreach (GameObject go in Engine.scene)
				if ((layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components)
						if (c is Collider col && col.enabled && !(c is WheelCollider))
							yield return col;
		}

		static Vector3 HalfSize (Collider c)
		{
			Vector3 s = Vector3.Scale (c.boxSize, c.transform.lossyScale) / 2;
			return new Vector3 (Math.Abs (s.x), Math.Abs (s.y), Math.Abs (s.z));
		}

		// The nearest box on the ray within the distance; a ray that starts inside a box doesn't hit it.
		internal static bool Cast (Ray ray, float distance, int layerMask, Transform ignoreRoot, out RaycastHit hit)
		{
			hit = default;
			bool found = false;
			foreach (Collider c in Colliders (layerMask)) {
				if (ignoreRoot != null && c.transform.root == ignoreRoot)
					continue;
				Quaternion inverse = Quaternion.Inverse (c.transform.rotation);
				Vector3 o = inverse * (ray.origin - c.transform.TransformPoint (c.boxCenter)), d = inverse * ray.direction, half = HalfSize (c);
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				Vector3 normal = Vector3.zero;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? half.x : i == 1 ? half.y : half.z;
					if (Math.Abs (di) < 1e-9f) {
						miss = Math.Abs (oi) > hi;
						continue;
					}
					float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
					if (Math.Min (t1, t2) > near) {
						near = Math.Min (t1, t2);
						float sign = di > 0 ? -1 : 1;
						normal = i == 0 ? new Vector3 (sign, 0, 0) : i == 1 ? new Vector3 (0, sign, 0) : new Vector3 (0, 0, sign);
					}
					far = Math.Min (far, Math.Max (t1, t2));
				}
				if (miss || far < near || near < 0 || near > distance || (found && near >= hit.distance))
					continue;
				found = true;
				hit = new RaycastHit { point = ray.GetPoint (near), normal = c.transform.rotation * normal, distance = near, collider = c };
			}
			return found;
		}
	}
}
