// Stand-in for the PSM SDK (Sce.PlayStation.HighLevel.Physics2D): not a physics engine.
// Bodies are axis-aligned boxes that fall under gravity, rest on what is under them and touch.
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Sce.PlayStation.HighLevel.Physics2D
{
	public class PhysicsShape
	{
		public int hint;
		internal Vector2 min, max;	// bounds around the body's position

		public PhysicsShape (Vector2 halfExtents)
		{
			min = halfExtents * -1;
			max = halfExtents;
		}

		/// <summary>
		/// The radius only sizes a square box here, where the SDK makes a circle.
		/// </summary>
		public PhysicsShape (float radius) : this (new Vector2 (radius, radius))
		{
		}

		public PhysicsShape (Vector2[] vertices, int count)
		{
			// Only the bounding box of the vertices is kept, where the SDK keeps the convex
			// polygon.
			min = max = vertices [0];
			for (int i = 1; i < count; i++) {
				min = new Vector2 (System.Math.Min (min.X, vertices [i].X), System.Math.Min (min.Y, vertices [i].Y));
				max = new Vector2 (System.Math.Max (max.X, vertices [i].X), System.Math.Max (max.Y, vertices [i].Y));
			}
		}
	}

	public class PhysicsBody
	{
		public Vector2 position;
		public float rotation;
		public Vector2 velocity;
		public uint shapeIndex;
		public uint groupFilter = uint.MaxValue;
		public bool picking;
		internal float mass;
		internal bool trigger;
		internal Vector2 min, max;	// box around position
		internal Vector2 offset;	// a compound member's place from its root

		public PhysicsBody (PhysicsShape shape, float mass)
		{
			this.mass = mass;
			min = shape.min;
			max = shape.max;
		}

		public void SetBodyTrigger ()
		{
			trigger = true;
		}

		// indexList[0] becomes the compound at pos, its box the union of the listed boxes; the others follow it.
		public static void MergeBodyWithPos (PhysicsBody[] bodies, uint[] indexList, uint count, PhysicsShape[] shapes, uint[] map, Vector2 pos)
		{
			PhysicsBody root = bodies [indexList [0]];
			Vector2 lo = root.position + root.min, hi = root.position + root.max;
			for (uint k = 0; k < count; k++) {
				PhysicsBody b = bodies [indexList [k]];
				lo = new Vector2 (System.Math.Min (lo.X, b.position.X + b.min.X), System.Math.Min (lo.Y, b.position.Y + b.min.Y));
				hi = new Vector2 (System.Math.Max (hi.X, b.position.X + b.max.X), System.Math.Max (hi.Y, b.position.Y + b.max.Y));
				b.offset = b.position - pos;
				map [indexList [k]] = indexList [0];
			}
			root.min = lo - pos;
			root.max = hi - pos;
			root.position = pos;
		}
	}

	// Kept, not simulated.
	public class PhysicsJoint
	{
		public Vector2 axis1Lim, axis2Lim;
		public float angleLim;

		public PhysicsJoint (PhysicsBody body1, PhysicsBody body2, Vector2 anchor, uint index1, uint index2)
		{
		}
	}

	public class PhysicsScene
	{
		const int capacity = 1000;
		const float step = 1f / 60f, gravity = -9.8f, touch = 1e-4f;

		public PhysicsBody[] sceneBodies = new PhysicsBody[capacity];
		public PhysicsShape[] sceneShapes = new PhysicsShape[capacity];
		public PhysicsJoint[] sceneJoints = new PhysicsJoint[capacity];
		public uint numBody;
		public int numShape;
		public int numJoint;
		public uint[] compoundMap = new uint[capacity];
		public string sceneName;

		public virtual void InitScene ()
		{
			numBody = 0;
			numShape = 0;
			numJoint = 0;
			for (uint i = 0; i < capacity; i++)
				compoundMap [i] = i;
		}

		public virtual void ReleaseScene ()
		{
		}

		// One 1/60 s step: free bodies fall and stop on the first body under them they meet.
		public void Simulate (int click_index, Vector2 click_pos, Vector2 diff_pos)
		{
			// The three arguments are ignored, and no body ever moves sideways or turns, while the
			// SDK solves full rigid-body motion and rotation.
			for (uint i = 0; i < numBody; i++) {
				PhysicsBody b = sceneBodies [i];
				if (b.mass >= 1e37f || b.trigger || compoundMap [i] != i)
					continue;
				float bottom = b.position.Y + b.min.Y, top = b.position.Y + b.max.Y;
				float rest = float.MinValue;
				bool stuck = false;
				for (uint j = 0; j < numBody; j++) {
					PhysicsBody o = sceneBodies [j];
					if (j == i || o.trigger || compoundMap [j] != j || (o.groupFilter & b.groupFilter) == 0)
						continue;
					if (o.position.X + o.min.X >= b.position.X + b.max.X || o.position.X + o.max.X <= b.position.X + b.min.X)
						continue;
					float oBottom = o.position.Y + o.min.Y, oTop = o.position.Y + o.max.Y;
					if (oBottom >= top - touch)
						continue;
					if (oTop > bottom + touch)
						stuck = true;	// already overlapping: stays
					else if (oTop > rest)
						rest = oTop;
				}
				float vy = b.velocity.Y + gravity * step;
				if (stuck) {
					b.velocity.Y = 0;
				} else if (bottom + vy * step <= rest) {
					b.position.Y = rest - b.min.Y;
					b.velocity.Y = 0;
				} else {
					b.position.Y += vy * step;
					b.velocity.Y = vy;
				}
			}
			for (uint i = 0; i < numBody; i++) {
				if (compoundMap [i] != i)
					sceneBodies [i].position = sceneBodies [compoundMap [i]].position + sceneBodies [i].offset;
			}
		}

		// Whether the two boxes overlap or touch now and the groupFilters share a bit.
		public bool QueryContact (uint a, uint b)
		{
			PhysicsBody p = sceneBodies [a], q = sceneBodies [b];
			return (p.groupFilter & q.groupFilter) != 0
				&& p.position.X + p.min.X <= q.position.X + q.max.X + touch
				&& q.position.X + q.min.X <= p.position.X + p.max.X + touch
				&& p.position.Y + p.min.Y <= q.position.Y + q.max.Y + touch
				&& q.position.Y + q.min.Y <= p.position.Y + p.max.Y + touch;
		}

		// Draws nothing.
		public virtual void DrawAllBody (ref GraphicsContext graphics, ref ShaderProgram program, Matrix4 renderMatrix, int click_index)
		{
		}
	}
}
