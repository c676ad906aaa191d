// Stands in for the engine's navigation API: agents keep the values set on them; paths are straight lines,
// along which an enabled agent walks to its destination at its speed, stopping within its stopping distance.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_corners = new Vector3[0];
		public Vector3[] corners { get { return m_corners; } }
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public sealed class NavMesh
	{
		public const int AllAreas = -1;
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.m_corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		/// <summary>
		/// This always returns false, meaning nothing blocks the ray, whereas Unity returns true
		/// when the ray meets a navmesh edge.
		/// </summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition) };
			return false;
		}
	}

	public sealed class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
		public float stoppingDistance { get; set; }
		public float speed { get; set; } = 3.5f;
		public float acceleration { get; set; } = 8;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public Vector3 velocity { get; set; }
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		public NavMeshPath path { get; set; } = new NavMeshPath();
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			if (!s_walking.Contains(this)) s_walking.Add(this);
			return NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, path);
		}
		public bool CalculatePath(Vector3 target, NavMeshPath p) { return NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, p); }
		/// <summary>
		/// Stop does nothing in this stub, so Walk keeps moving the agent, whereas in Unity it
		/// halts the agent on its path.
		/// </summary>
		public void Stop() { }
		public void Move(Vector3 offset) { transform.position += offset; }

		// Agents on their way; one that arrives, is turned off or destroyed drops its path.
		static readonly System.Collections.Generic.List<NavMeshAgent> s_walking = new System.Collections.Generic.List<NavMeshAgent>();
		internal static void Walk(float deltaTime)
		{
			foreach (NavMeshAgent agent in s_walking.ToArray())
			{
				Vector3 way = agent.m_destroyed || !agent.isActiveAndEnabled ? Vector3.zero : agent.destination - agent.transform.position;
				if (way.magnitude <= agent.stoppingDistance)
				{
					agent.velocity = Vector3.zero;
					s_walking.Remove(agent);
					continue;
				}
				// Acceleration is never read, so the agent moves at full speed from its first
				// step, unlike Unity, where it accelerates toward its speed.
				agent.velocity = way.normalized * agent.speed;
				agent.transform.position += way.normalized * Mathf.Min(agent.speed * deltaTime, way.magnitude - agent.stoppingDistance);
			}
		}
	}

	public sealed class NavMeshObstacle : Behaviour
	{
		public Vector3 size { get; set; }
		public Vector3 center { get; set; }
	}
}
