using UnityEngine;

/// <summary>
/// 두더지
/// </summary>
public class MoleWallChild : MonoBehaviour {
	
	public bool m_isUpMoleWall = false;
	
	/// <summary>
	/// 벽이 올라갈 때 이벤트
	/// </summary>
	public void UpAnimation() {
		m_isUpMoleWall = true;
	}
	
	
	/// <summary>
	/// 벽이 내려갈 때 이벤트
	/// </summary>
	public void DownAnimation() {
		m_isUpMoleWall = false;
	}
}
