// Stand-in for Unity 4's physics (PhysX): Rigidbody, colliders, joints, Collision/ContactPoint, RaycastHit, Physics.
// Plain and deterministic: forces and torques change velocities and velocities move the bodies each fixed step;
// there is no gravity, no contact search and no joint solving. Contacts and joint breaks come from the host
// (Physics.DeliverContact / EndContact / BreakJoint), which sends the messages Unity would send.
// Raycast and OverlapSphere test the colliders' world bounds (axis-aligned boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		// State lives in fields so that Instantiate copies it.
		public float mass = 1f, drag = 0f, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// centerOfMass starts at the local origin in this stub, unlike Unity, which computes it
		/// from the attached colliders until a script sets it.
		/// </summary>
		public Vector3 velocity, angularVelocity, centerOfMass;
		Vector3 accel, deltaV, angAccel, deltaW;   // accumulated until the next Physics.Simulate step

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: accel += force / mass; break;
				case ForceMode.Acceleration: accel += force; break;
				case ForceMode.Impulse: deltaV += force / mass; break;
				case ForceMode.VelocityChange: deltaV += force; break;
			}
		}
		// The stand-in has no inertia tensor: a torque acts as if the body's inertia were its mass (about every axis).
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: angAccel += torque / mass; break;
				case ForceMode.Acceleration: angAccel += torque; break;
				case ForceMode.Impulse: deltaW += torque / mass; break;
				case ForceMode.VelocityChange: deltaW += torque; break;
			}
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		// One fixed step: returns the new world pose (applied by Physics.Simulate, parents first).
		internal void Step(float dt, out Vector3 pos, out Quaternion rot)
		{
			pos = transform.position;
			rot = transform.rotation;
			if (isKinematic) { accel = deltaV = angAccel = deltaW = Vector3.zero; return; }
			velocity += accel * dt + deltaV;
			angularVelocity += angAccel * dt + deltaW;
			accel = deltaV = angAccel = deltaW = Vector3.zero;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			RigidbodyConstraints c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
			pos += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f) rot = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * rot;
		}
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		PhysicMaterial mat;
		/// <summary>
		/// Reading material returns the shared instance itself in this stub, so edits reach every
		/// collider that uses it, unlike Unity, which first gives the collider its own copy of a
		/// shared material.
		/// </summary>
		public PhysicMaterial material { get { return mat; } set { mat = value; } }
		public PhysicMaterial sharedMaterial { get { return mat; } set { mat = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// World bounds of a local box (centre, size) under this transform.
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(m.MultiplyPoint3x4(center - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return b;
		}
		internal float MaxScale()
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			return Math.Max(((Vector3)m.GetColumn(0)).magnitude, Math.Max(((Vector3)m.GetColumn(1)).magnitude, ((Vector3)m.GetColumn(2)).magnitude));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public override Bounds bounds { get { return WorldBox(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get { float r = radius * MaxScale(); return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); }
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = new Vector3(radius * 2f, radius * 2f, radius * 2f);
				s[direction] = Math.Max(height, radius * 2f);
				return WorldBox(center, s);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		public override Bounds bounds
		{
			get
			{
				Vector3[] v = sharedMesh == null ? null : sharedMesh.vertices;
				if (v == null || v.Length == 0) return base.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(v[0]), Vector3.zero);
				foreach (Vector3 p in v) b.Encapsulate(m.MultiplyPoint3x4(p));
				return b;
			}
		}
	}

	public struct SoftJointLimit
	{
		public float limit, spring, damper, bounciness;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor = Vector3.zero, axis = Vector3.right;
		public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity;
		internal bool broken;
	}

	/// <summary>
	/// HingeJoint and ConfigurableJoint have no members of their own in this stub, unlike Unity's,
	/// which expose limits, springs, motors and drives.
	/// </summary>
	public class HingeJoint : Joint { }

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit lowTwistLimit = new SoftJointLimit { limit = -20f };
		public SoftJointLimit highTwistLimit = new SoftJointLimit { limit = 70f };
		public SoftJointLimit swing1Limit = new SoftJointLimit { limit = 40f };
		public SoftJointLimit swing2Limit = new SoftJointLimit { limit = 40f };
	}

	public class ConfigurableJoint : Joint { }

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_This, m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider thisCollider { get { return m_This; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision
	{
		internal GameObject m_Other;
		internal Vector3 m_RelativeVelocity;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];
		public GameObject gameObject { get { return m_Other; } }
		public Transform transform { get { return m_Other == null ? null : m_Other.transform; } }
		public Collider collider { get { return m_Other == null ? null : m_Other.GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { Collider c = collider; return c != null ? c.attachedRigidbody : (m_Other == null ? null : m_Other.GetComponent<Rigidbody>()); } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
		public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static bool[,] ignored = new bool[32, 32];
		static List<GameObject[]> contacts = new List<GameObject[]>();

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored[layer1, layer2]; }

		// ---- host side

		public static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			ignored = new bool[32, 32];
			contacts.Clear();
		}

		public static void Simulate(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) bodies.Add((Rigidbody)o);
			// Each body moves in world space by its own velocity, as in Unity: parents are placed first, then children.
			bodies.Sort((a, b) => Depth(a.transform).CompareTo(Depth(b.transform)));
			Vector3[] pos = new Vector3[bodies.Count];
			Quaternion[] rot = new Quaternion[bodies.Count];
			for (int i = 0; i < bodies.Count; i++) bodies[i].Step(dt, out pos[i], out rot[i]);
			HashSet<Transform> moved = new HashSet<Transform>();
			for (int i = 0; i < bodies.Count; i++)
			{
				Rigidbody r = bodies[i];
				bool carried = false;
				for (Transform t = r.transform.parent; t != null && !carried; t = t.parent) carried = moved.Contains(t);
				if (r.isKinematic || (!carried && r.velocity.sqrMagnitude == 0f && r.angularVelocity.sqrMagnitude == 0f)) continue;
				r.transform.position = pos[i];
				r.transform.rotation = rot[i];
				moved.Add(r.transform);
			}
			// A joint that may bear no force or torque breaks at the next step, as under any load in Unity.
			foreach (Object o in Object.FindObjectsOfType(typeof(Joint)))
			{
				Joint j = (Joint)o;
				if (!j.broken && (j.breakForce <= 0f || j.breakTorque <= 0f)) Break(j);
			}
			contacts.RemoveAll(p => p[0] == null || p[1] == null);
			foreach (GameObject[] p in contacts.ToArray())
			{
				if (p[0] == null || p[1] == null) continue;
				p[0].SendMessage("OnCollisionStay", MakeCollision(p[0], p[1], true), SendMessageOptions.DontRequireReceiver);
				if (p[1] != null && p[0] != null)
					p[1].SendMessage("OnCollisionStay", MakeCollision(p[1], p[0], true), SendMessageOptions.DontRequireReceiver);
			}
		}

		static int Depth(Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }

		// Starts a contact between a and b (ignored when their layers ignore each other, as Unity would never make it).
		public static void DeliverContact(GameObject a, GameObject b)
		{
			// No check for a Rigidbody or for trigger colliders is made, so the messages go out
			// for any pair, unlike Unity, which sends collision messages only when a non-kinematic
			// rigidbody is involved and neither collider is a trigger.
			if (a == null || b == null || ignored[a.layer, b.layer]) return;
			if (FindContact(a, b) < 0) contacts.Add(new GameObject[] { a, b });
			// A second call for a pair already in contact sends OnCollisionEnter again, unlike
			// Unity, which sends it once per contact until the contact ends.
			a.SendMessage("OnCollisionEnter", MakeCollision(a, b, true), SendMessageOptions.DontRequireReceiver);
			if (a != null && b != null) b.SendMessage("OnCollisionEnter", MakeCollision(b, a, true), SendMessageOptions.DontRequireReceiver);
		}

		public static void EndContact(GameObject a, GameObject b)
		{
			int i = FindContact(a, b);
			if (i < 0) return;
			contacts.RemoveAt(i);
			if (a != null && b != null) a.SendMessage("OnCollisionExit", MakeCollision(a, b, false), SendMessageOptions.DontRequireReceiver);
			if (a != null && b != null) b.SendMessage("OnCollisionExit", MakeCollision(b, a, false), SendMessageOptions.DontRequireReceiver);
		}

		// Breaks the first intact joint on o: OnJointBreak(breakForce) to o's scripts, then the joint is destroyed.
		public static void BreakJoint(GameObject o)
		{
			if (o == null) return;
			foreach (Component c in o.GetComponents(typeof(Joint)))
				if (!((Joint)c).broken) { Break((Joint)c); return; }
		}

		static void Break(Joint j)
		{
			j.broken = true;
			j.gameObject.SendMessage("OnJointBreak", j.breakForce, SendMessageOptions.DontRequireReceiver);
			Object.Destroy(j);
		}

		static int FindContact(GameObject a, GameObject b)
		{
			for (int i = 0; i < contacts.Count; i++)
				if ((contacts[i][0] == a && contacts[i][1] == b) || (contacts[i][0] == b && contacts[i][1] == a)) return i;
			return -1;
		}

		static Vector3 Velocity(GameObject g)
		{
			Collider c = g.GetComponent<Collider>();
			Rigidbody r = c != null ? c.attachedRigidbody : g.GetComponent<Rigidbody>();
			return r != null ? r.velocity : Vector3.zero;
		}

		// The collision as `self` sees it: the other side's object, one contact on the other's bounds nearest to self,
		// its normal pointing from the other towards self, and the other's velocity relative to self.
		static Collision MakeCollision(GameObject self, GameObject other, bool withContact)
		{
			Collision c = new Collision();
			c.m_Other = other;
			c.m_RelativeVelocity = Velocity(other) - Velocity(self);
			if (!withContact) return c;
			Collider oc = other.GetComponent<Collider>();
			Vector3 p = self.transform.position, point;
			if (oc != null)
			{
				Bounds b = oc.bounds;
				point = Vector3.Max(b.min, Vector3.Min(b.max, p));
			}
			else point = (p + other.transform.position) * 0.5f;
			Vector3 n = (p - point).normalized;
			if (n == Vector3.zero) n = (p - other.transform.position).normalized;
			if (n == Vector3.zero) n = Vector3.up;
			ContactPoint cp = new ContactPoint();
			cp.m_Point = point;
			cp.m_Normal = n;
			cp.m_This = self.GetComponent<Collider>();
			cp.m_Other = oc;
			c.m_Contacts = new ContactPoint[] { cp };
			return c;
		}

		// ---- queries (on collider bounds; a ray starting inside a collider does not hit it, as in Unity)

		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) list.Add(c);
			}
			return list;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(new Ray(origin, direction), out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, distance, layerMask); }
		public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit h; return Raycast(ray, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				if (b.size == Vector3.zero || b.Contains(ray.origin)) continue;
				float d; Vector3 n;
				if (HitBox(b, ray, out d, out n) && d <= distance && (!found || d < hit.m_Distance))
				{
					found = true;
					hit.m_Distance = d; hit.m_Point = ray.GetPoint(d); hit.m_Normal = n; hit.m_Collider = c;
				}
			}
			return found;
		}

		static bool HitBox(Bounds b, Ray ray, out float dist, out Vector3 normal)
		{
			dist = 0f; normal = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0; float sign = 0f;
			Vector3 mn = b.min, mx = b.max, o = ray.origin, d = ray.direction;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-08f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmin < 0f) return false;
			dist = tmin;
			normal[axis] = sign;
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
				if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
			return found.ToArray();
		}
	}
}
