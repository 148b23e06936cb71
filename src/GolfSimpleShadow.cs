/*
 * Keeps a shadow object under the ball: each LateUpdate casts a ray straight down from _position
 * up to m_Far, puts the shadow at the hit point plus m_Offeset, and shrinks it as the hit gets
 * farther away.
 */
using UnityEngine;

public class GolfSimpleShadow : MonoBehaviourObject
{
	public GameObject m_ShadowObject;
	public Transform m_Target;
	public float m_Near = 0.2f;
	public float m_Far = 10f;
	public Vector3 m_Offeset = new Vector3(0f, 0.02f, 0f);
	public bool m_FixRotate = true;

	private Transform m_tfSahdowObject;
	private Renderer m_Renderer;
	private float m_HitDistance;
	private bool m_isShadow;
	private Color m_ShadowColor = Color.gray;
	private Quaternion m_OriQuaternion = Quaternion.identity;

	public float HitDistance {
		get { return m_HitDistance; }
	}

	void Awake() {
		
		if(m_ShadowObject != null) {
			m_isShadow = true;
			m_tfSahdowObject = m_ShadowObject.transform;
			m_OriQuaternion = m_tfSahdowObject.rotation;
			m_Renderer = m_ShadowObject.GetComponent<Renderer>();
			if(m_Renderer == null) {
				m_Renderer = m_ShadowObject.GetComponentInChildren<Renderer>();
			}
			if(m_Renderer != null) {
				m_ShadowColor = m_Renderer.material.color;
			}
		} else {
			m_isShadow = false;
		}
	}

	void LateUpdate() {
		if(m_isShadow && m_Target != null) {
			RaycastHit hit;
			bool isHit = Physics.Raycast(_position, -Vector3.up, out hit, m_Far);
			if(isHit && hit.collider != null && (hit.collider.CompareTag("bottom") == false)) {
				// Scale falls linearly with height: m_Far 10 and a hit 4 away give 0.6; a hit 9.5
				// away gives 0.05, raised to m_Near 0.2.
				float scale = ((m_Far - hit.distance)/m_Far);
				if(scale > m_Near) {
					m_tfSahdowObject.localScale = scale * Vector3.one;
				} else
					m_tfSahdowObject.localScale = m_Near * Vector3.one;
				m_ShadowColor.a = 1f;
				m_tfSahdowObject.position = hit.point + m_Offeset;
				m_HitDistance = hit.distance;
			} else
			{
				// A miss, or a collider tagged bottom, hides the shadow through alpha and leaves
				// its position and scale as they were; 999 marks that no surface was found.
				m_ShadowColor.a = 0f;
				m_HitDistance = 999f;
			}
			if(m_Renderer != null)
				m_Renderer.material.color = m_ShadowColor;
			if(m_FixRotate)
				m_tfSahdowObject.rotation = m_OriQuaternion;
		}
	}
}
