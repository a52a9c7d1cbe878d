// Stand-in for the Unity engine: a plain rigid body. Each step it moves by its velocity and turns by
// its angular velocity, both slowed by drag, and falls asleep once nearly still. No gravity, no
// collisions.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		// Below these squared speeds a body sleeps.
		private const float SleepVelocity = 1e-4f;
		private const float SleepAngularVelocity = 1e-4f;

		private Vector3 mVelocity;
		private Vector3 mAngularVelocity;
		private Vector3 mAcceleration;
		private Vector3 mAngularAcceleration;
		private bool mSleeping;

		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool isKinematic { get; set; }

		public Vector3 velocity
		{
			get { return mVelocity; }
			set
			{
				mVelocity = value;
				mSleeping = false;
			}
		}

		public bool IsSleeping()
		{
			return mSleeping;
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			Apply(force, mode, ref mVelocity, ref mAcceleration);
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		// The body's inertia is taken as its mass about every axis.
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			Apply(torque, mode, ref mAngularVelocity, ref mAngularAcceleration);
		}

		private void Apply(Vector3 amount, ForceMode mode, ref Vector3 speed, ref Vector3 acceleration)
		{
			switch (mode)
			{
				case ForceMode.Force:
					acceleration += amount / mass;
					break;
				case ForceMode.Acceleration:
					acceleration += amount;
					break;
				case ForceMode.Impulse:
					speed += amount / mass;
					break;
				case ForceMode.VelocityChange:
					speed += amount;
					break;
			}
			mSleeping = false;
		}

		// Called by the frame loop before FixedUpdate.
		internal static void StepAll(float dt)
		{
			if (dt <= 0f)
			{
				return;
			}
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				body.Step(dt);
			}
		}

		private void Step(float dt)
		{
			Vector3 acceleration = mAcceleration, angularAcceleration = mAngularAcceleration;
			mAcceleration = Vector3.zero;
			mAngularAcceleration = Vector3.zero;
			if (isKinematic || mSleeping)
			{
				return;
			}
			mVelocity = (mVelocity + acceleration * dt) * (1f / (1f + drag * dt));
			mAngularVelocity = (mAngularVelocity + angularAcceleration * dt) * (1f / (1f + angularDrag * dt));
			if (mAngularVelocity.magnitude > maxAngularVelocity)
			{
				mAngularVelocity = mAngularVelocity.normalized * maxAngularVelocity;
			}
			transform.position += mVelocity * dt;
			float turn = mAngularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(turn, mAngularVelocity) * transform.rotation;
			}
			if (mVelocity.sqrMagnitude < SleepVelocity && mAngularVelocity.sqrMagnitude < SleepAngularVelocity)
			{
				mVelocity = Vector3.zero;
				mAngularVelocity = Vector3.zero;
				mSleeping = true;
			}
		}
	}
}
