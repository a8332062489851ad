// Stand-in for UnityEngine's physics and navigation: box colliders as axis-aligned boxes round
// their transforms, ray and sphere casts against them with layers, Rigidbody moves, and a
// NavMeshAgent that walks straight over the x-z plane to its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new(1, 1, 1);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void MovePosition(Vector3 position) => transform.position = position;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction);
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider.transform;
	}

	public static class LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Environment" };

		public static int GetMask(params string[] layerNames) => layerNames.Select(n => Array.IndexOf(layers, n)).Where(i => i >= 0).Sum(i => 1 << i);
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => SphereCastAll(origin, 0, direction, maxDistance);

		/// <summary>
		/// The nearest hit whose layer is in the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = RaycastAll(ray.origin, ray.direction, maxDistance).Where(h => (layerMask & 1 << h.transform.gameObject.layer) != 0).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		/// <summary>
		/// Every box that the segment from origin along direction meets once grown by the radius; a
		/// box that the segment starts in is hit at distance 0.
		/// </summary>
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (var box in Object.FindObjectsOfType<BoxCollider>())
			{
				var centre = box.transform.position + box.center;
				var half = box.size / 2 + new Vector3(radius, radius, radius);
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float lo = centre[i] - half[i] - origin[i], hi = centre[i] + half[i] - origin[i];
					if (MathF.Abs(direction[i]) < 1e-6f)
					{
						if (lo > 0 || hi < 0) near = float.PositiveInfinity;
						continue;
					}
					float a = lo / direction[i], b = hi / direction[i];
					near = MathF.Max(near, MathF.Min(a, b));
					far = MathF.Min(far, MathF.Max(a, b));
				}
				if (near <= far) hits.Add(new RaycastHit { collider = box, distance = near, point = origin + direction * near });
			}
			return hits.ToArray();
		}
	}
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed;
		public bool isStopped;
		Vector3? destination;

		public void SetDestination(Vector3 target) => destination = target;

		void FixedUpdate()
		{
			if (isStopped || destination is not Vector3 d) return;
			var p = transform.position;
			var way = new Vector3(d.x - p.x, 0, d.z - p.z);
			var step = speed * Time.deltaTime;
			transform.position = way.magnitude <= step ? new Vector3(d.x, p.y, d.z) : p + way.normalized * step;
		}
	}
}
