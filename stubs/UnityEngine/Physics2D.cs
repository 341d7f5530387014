// Stand-in for Unity's 2D physics: bodies and colliders keep their settings; a body that is not kinematic moves by its
// velocity under gravity and drag until it comes down on the ground (the scene's object tagged "ground"), where it stops
// and is told of the contact. Nothing else collides.
using System.Linq;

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
		// A force over one physics step on a unit mass.
		public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }
		public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }

		// One physics step, after FixedUpdate.
		internal static void Simulate(float dt)
		{
			GameObject ground = Engine.Objects.FirstOrDefault(go => go.activeInHierarchy && go.tag == "ground" && go.GetComponent<Collider2D>() != null);
			foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy))
			{
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				Collider2D shape = go.GetComponent<Collider2D>();
				if (body == null || body.isKinematic || shape == null || !shape.enabled || go == ground)
					continue;
				float floor = ground == null ? float.MinValue : ground.transform.position.y;
				bool resting = go.transform.position.y <= floor;
				body.velocity = (body.velocity + new Vector2(0f, -9.81f * body.gravityScale * dt)) * (1f / (1f + body.drag * dt));
				Vector3 position = go.transform.position + (Vector3)(body.velocity * dt);
				if (position.y <= floor && body.velocity.y < 0f)
				{
					// lands (or lies still) on the ground
					Vector2 hit = body.velocity;
					body.velocity = Vector2.zero;
					if (resting)
						continue;
					position.y = floor;
					go.transform.position = position;
					Collider2D other = ground.GetComponent<Collider2D>();
					if (shape.isTrigger || other.isTrigger)
						go.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
					else
						go.SendMessage("OnCollisionEnter2D", new Collision2D { collider = other, relativeVelocity = hit }, SendMessageOptions.DontRequireReceiver);
				}
				else
					go.transform.position = position;
			}
		}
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
