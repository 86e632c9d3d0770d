// Stand-in for the Unity engine's physics components: colliders, rigidbody and joint (values kept, nothing simulated).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }

	// No solver: forces and torques are only recorded (last one and its mode) for a test to read.
	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }

		public Vector3 lastForce { get; private set; }
		public ForceMode lastForceMode { get; private set; }
		public Vector3 lastTorque { get; private set; }
		public ForceMode lastTorqueMode { get; private set; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			lastForce = force;
			lastForceMode = mode;
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			lastTorque = torque;
			lastTorqueMode = mode;
		}
	}

	public class CharacterJoint : Component
	{
		public bool enablePreprocessing { get; set; } = true;
		public bool enableProjection { get; set; }
	}
}
