/*
 * Switches an enemy between animated and physics-driven states: each child body part toggles its
 * own collider and rigidbody, and the controller collects the parts, spreads a total mass over
 * them and flips them all together. The first part found is treated as the root, whose local
 * position can be restored and which receives pushes unless another rigidbody is assigned.
 */
using UnityEngine;

public class EnemyRagBodyPart : MonoBehaviour
{
	private Collider m_col;
	private Rigidbody m_rigid;

	/// <summary>
	/// Hides the inherited enabled, so only calls through an EnemyRagBodyPart reference also toggle
	/// the collider and make the rigidbody dynamic when enabled, kinematic when not.
	/// </summary>
	public bool enabled
	{
		get{return base.enabled;}
		set
		{
			base.enabled = value;
			m_col.enabled = value;
			m_rigid.isKinematic =!value;
		}
	}


	private void Awake()
	{
		m_col = GetComponent<Collider>();
		m_rigid = GetComponent<Rigidbody>();
	}
}

public class EnemyRagdollController : MonoBehaviour
{
	[SerializeField]
	private Rigidbody m_partToApplyForce ; 

	private float m_individualPartMass;
	
	private EnemyRagBodyPart[] m_ragParts;
	private Vector3 m_hipOriginalPos;

	[SerializeField]
	private float m_totalMass = 20;

	private int len ;

	private void Awake()
	{
		m_ragParts=GetComponentsInChildren<EnemyRagBodyPart>();
		len = m_ragParts.Length;
		m_hipOriginalPos = m_ragParts[0].transform.localPosition;
		if(m_partToApplyForce == null)
		{
			m_partToApplyForce = m_ragParts[0].GetComponent<Rigidbody>();
		}
	}

	private void Start()
	{
		// The first part gets double: 20 over 10 parts gives 2 each and 4 for the first, 22 in
		// all.
		m_individualPartMass = m_totalMass / len;

			for(int i = 0 ; i < len ; i++ )
			{
			 	m_ragParts[i].GetComponent<Rigidbody>().mass = (i==0) ?m_individualPartMass*2 : m_individualPartMass;		
				CharacterJoint j = m_ragParts[i].GetComponent<CharacterJoint>();

				if( j != null)
				{
					j.enablePreprocessing = false;
					j.enableProjection = true;
				}
		}
	}

	
	public void EnableRagdoll()
	{
		for(int i = 0 ; i < len ; i ++)
		{
			m_ragParts[i].enabled = true;
		}
	}
	
	public void DisableRagdoll()
	{
		for(int i = 0 ; i < len ; i ++)
		{
			m_ragParts[i].enabled = false;
		}	
	}
	
	public void ResetRoot()
	{
		m_ragParts[0].transform.localPosition = m_hipOriginalPos;
	}

	public  void PushRagdoll( Vector3 force)
	{
		m_partToApplyForce.AddForce(force * 4.2f , ForceMode.Impulse );
		m_partToApplyForce.AddTorque(transform.right *500,ForceMode.VelocityChange);	
	}
}
