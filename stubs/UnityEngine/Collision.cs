// Stand-in for Unity's Collision and ContactPoint (engine not rebuilt): what OnCollisionEnter/Stay receive; nothing simulates, so only a host or test makes one.
namespace UnityEngine
{
	public struct ContactPoint
	{
		private Vector3 m_Point;
		private Vector3 m_Normal;

		public ContactPoint(Vector3 aPoint, Vector3 aNormal)
		{
			m_Point = aPoint;
			m_Normal = aNormal;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	public class Collision
	{
		private readonly Collider m_Collider;
		private readonly ContactPoint[] m_Contacts;

		public Collision(Collider aCollider, ContactPoint[] someContacts)
		{
			m_Collider = aCollider;
			m_Contacts = someContacts ?? new ContactPoint[0];
		}

		// The collider hit; gameObject is its rigidbody's object when it has one, as in Unity.
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }

		public GameObject gameObject
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null) { return body.gameObject; }
				return m_Collider != null ? m_Collider.gameObject : null;
			}
		}
	}
}
