// Stand-in for the Unity engine's navigation (UnityEngine.AI): an agent holds its settings. The games only make agents
// and set them up; none is given a destination, so none moves.
namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0 }

	public class NavMeshAgent : Behaviour
	{
		float m_Speed = 3.5f;
		float m_AngularSpeed = 120f;
		float m_Acceleration = 8f;
		ObstacleAvoidanceType m_Avoidance;

		public float speed { get => m_Speed; set => m_Speed = value; }
		public float angularSpeed { get => m_AngularSpeed; set => m_AngularSpeed = value; }
		public float acceleration { get => m_Acceleration; set => m_Acceleration = value; }
		public ObstacleAvoidanceType obstacleAvoidanceType { get => m_Avoidance; set => m_Avoidance = value; }
	}
}
