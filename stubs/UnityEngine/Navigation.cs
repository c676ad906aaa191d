// Stands in for the engine's navigation API: agents keep the values set on them; paths are straight lines.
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
		public void ClearCorners() { m_corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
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
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition) };
			return false;
		}
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, hit = true };
			return true;
		}
	}

	public sealed class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
		public float stoppingDistance { get; set; }
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120;
		public float acceleration { get; set; } = 8;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public int avoidancePriority { get; set; } = 50;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public bool autoBraking { get; set; } = true;
		public bool isStopped { get; set; }
		public Vector3 velocity { get; set; }
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool isOnNavMesh { get { return isActiveAndEnabled; } }
		public bool hasPath { get { return path.status == NavMeshPathStatus.PathComplete; } }
		public bool pathPending { get { return false; } }
		public NavMeshPath path { get; set; } = new NavMeshPath();
		public float remainingDistance { get { return Vector3.Distance(transform.position, destination); } }
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, path);
		}
		public bool CalculatePath(Vector3 target, NavMeshPath p) { return NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, p); }
		public bool SetPath(NavMeshPath p) { path = p; return true; }
		public void ResetPath() { path.ClearCorners(); }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
		public void Move(Vector3 offset) { transform.position += offset; }
	}

	public sealed class NavMeshObstacle : Behaviour
	{
		public bool carving { get; set; }
		public Vector3 size { get; set; }
		public Vector3 center { get; set; }
	}
}
