// Stand-in for Unity's 2D physics: bodies and colliders keep their settings; nothing is simulated.
namespace UnityEngine
{
	public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, inertia;
		public float drag, gravityScale = 1f;
		public bool isKinematic, fixedAngle;
		public RigidbodyInterpolation2D interpolation;
		// Taken as an impulse on a unit mass.
		public void AddForce(Vector2 force) { velocity += force; }
		public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public void AddForce(Vector3 force) { velocity += force; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 center;
		// Whether the world point lies inside the shape (tested in the collider's local space).
		public bool OverlapPoint(Vector2 point)
		{
			Vector2 p = transform.InverseTransformPoint(point);
			return Contains(p - center);
		}
		internal virtual bool Contains(Vector2 p) { return false; }
	}
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		internal override bool Contains(Vector2 p) { return Mathf.Abs(p.x) <= size.x * 0.5f && Mathf.Abs(p.y) <= size.y * 0.5f; }
	}
	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override bool Contains(Vector2 p) { return p.magnitude <= radius; }
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Vector2 relativeVelocity;
	}
}
