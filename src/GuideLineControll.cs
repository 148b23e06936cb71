/*
 * Draws the shot guide from a fixed pool of LineRenderers used in order, with m_LineIndex as the
 * next free slot. SetGuildeLine adds one straight segment and returns its end, SetBunkerGuildeLine
 * adds two arcs, and Clear empties the used slots and restores the faded end line.
 * SetGuideLineTexture and SetmainTextureScale restyle the lines by ball state. Once every renderer
 * is used, further segments are dropped until Clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideLineControll : MonoBehaviourObject
{
	public LineRenderer[] m_LineRendere;
	public GuidLineTexture[] m_baseGuideLine;
	public Texture m_DriverLineTexture;
	public Texture m_IronLineTexture;
	public Texture m_WedgeLineTexture;
	public Texture m_PutterLineTexture;
	public Transform m_GuideLand;

	private int m_LineIndex;
	private int m_LayerMask;

	private List<Vector3> m_GuideLinePos = new List<Vector3>();
	private int m_EndIndex = -1;

	public PanelPopupBallSpin panelPopupBallSpin { get { return PrefabManager.Instance.panelPopupBallSpin;} }

	void Awake() {
		m_LayerMask =  1<<LayerMask.NameToLayer("Wall") |
			1<<LayerMask.NameToLayer("GuideObject") |
			1<<LayerMask.NameToLayer("GroundObject") |
			1 << LayerMask.NameToLayer("GroundObjectHide");
		for(int i = 0; i < m_LineRendere.Length; i++)
		{
			// Zero positions make each line draw nothing until it is filled.
			m_LineRendere[i].numPositions = 0;
		}
		if(m_GuideLand != null)
			m_GuideLand.gameObject.SetActive(false);
	}

	public void Clear() {
		// Restores full alpha on the line faded by SetGuildeLine's end flag before the slot is
		// reused.
		if(m_EndIndex != -1) {
			m_LineRendere[m_EndIndex].endColor = new Color(1f, 1f, 1f, 1f);
			m_EndIndex = -1;
		}
		while(m_LineIndex > 0) {
			m_LineIndex--;
			m_LineRendere[m_LineIndex].numPositions = 0;
		}
		if(m_GuideLand != null)
			m_GuideLand.gameObject.SetActive(false);
	}

	public void SetBunkerGuildeLine(Vector3 _startPos, Vector3 _EndPos, Vector3 endpos2, float jumpvalue) {
		if(m_GuideLand != null && m_GuideLand.gameObject.activeSelf == false)
			m_GuideLand.gameObject.SetActive(true);
		if(m_LineIndex == m_LineRendere.Length) {
			return;
		}
		m_LineRendere[m_LineIndex].gameObject.SetActive(true);
		bool isSpin = panelPopupBallSpin.IsSpin;
		Vector3 spinDir = panelPopupBallSpin.SpinDir;
		float spinPower = panelPopupBallSpin.SpinPower;
		Vector3 tmpVec = Vector3.zero;
		Vector3 backSpin = Vector3.zero;
		Vector3[] poss = new Vector3[51];
		poss[0] = _startPos;
		m_LineRendere[m_LineIndex].numPositions = poss.Length;
		for( int i = 1 ; i < poss.Length ; ++i)
		{

			tmpVec += (_EndPos - _startPos) / (float)(poss.Length - 1);
			backSpin += spinDir * spinPower * 0.05f;
			tmpVec -= backSpin;
			poss[i] = _startPos + tmpVec;
		}
			
		Vector3 _centerPos = (_startPos + _EndPos) * 0.5f; // 원신 벡터
		// 첫번째 벡터 대입 ( A보간벡터 P0에 대한 상대 위치)
		_centerPos.y -= jumpvalue * 0.033f;
		Vector3 endRalativeCenterPos = _startPos - _centerPos;
		// 두번째 벡터 대입 ( B보간벡터 P1에 대한 상대 위치)
		Vector3 firstRelativeCenterPoint = _EndPos - _centerPos;
		Vector3 slerp = Vector3.zero;
		// 시작점 배열 값은 오프셋 0번의 벡터값
		m_LineRendere[m_LineIndex].SetPosition(0, poss[0]);
		// fracComplete starts at 1/25 (51/2 is 25 in integer division) and rises 0.04 per point;
		// Slerp clamps t at 1, so from the 25th point on the positions sit at the end point.
		float fracComplete = 1.0f /(poss.Length/2);
		for(int i = 0; i < poss.Length; i++)
		{
			slerp = Vector3.Slerp(endRalativeCenterPos, firstRelativeCenterPoint, fracComplete);
			m_LineRendere[m_LineIndex].SetPosition(i, slerp + _centerPos);
			// 회전 계산시 증가 값
			fracComplete += 1.0f/(poss.Length/2);
		}
		// m_GuideLand is moved only when assigned, as checked above.
		if(m_GuideLand != null)
			m_GuideLand.position = _EndPos;
		++m_LineIndex;

		// With only one free renderer left, the second arc is skipped.
		if(m_LineIndex == m_LineRendere.Length) {


			return;
		}
		m_LineRendere[m_LineIndex].gameObject.SetActive(true);
		isSpin = panelPopupBallSpin.IsSpin;
		spinDir = panelPopupBallSpin.SpinDir;
		spinPower = panelPopupBallSpin.SpinPower;
		tmpVec = Vector3.zero;
		backSpin = Vector3.zero;
		poss = new Vector3[51];
		poss[0] = _EndPos;
		// The second arc uses 21 of the 51 points, so t only reaches 0.84 and the line stops short
		// of endpos2 before fading out.
		m_LineRendere[m_LineIndex].numPositions = poss.Length - 30;
		for( int i = 1 ; i < poss.Length - 30 ; ++i)
		{
			
			tmpVec += (endpos2 - _EndPos) / (float)(poss.Length - 1);
			backSpin += spinDir * spinPower * 0.05f;
			tmpVec -= backSpin;
			poss[i] = _EndPos + tmpVec;
		}


		_centerPos = (_EndPos + endpos2) * 0.5f; // 원신 벡터
		// 첫번째 벡터 대입 ( A보간벡터 P0에 대한 상대 위치)
		_centerPos.y -= (90 - jumpvalue) * 0.1f;
		endRalativeCenterPos = _EndPos - _centerPos;
		// 두번째 벡터 대입 ( B보간벡터 P1에 대한 상대 위치)
		firstRelativeCenterPoint = endpos2 - _centerPos;
		slerp = Vector3.zero;
		// 시작점 배열 값은 오프셋 0번의 벡터값
		m_LineRendere[m_LineIndex].SetPosition(0, poss[0]);
		fracComplete = 1.0f /(poss.Length/2);
		for(int i = 0; i < poss.Length - 30; i++)
		{
			slerp = Vector3.Slerp(endRalativeCenterPos, firstRelativeCenterPoint, fracComplete);
			m_LineRendere[m_LineIndex].SetPosition(i, slerp + _centerPos);
			// 회전 계산시 증가 값
			fracComplete += 1.0f/(poss.Length/2);
		}
		m_LineRendere[m_LineIndex].endColor = new Color(1f, 1f, 1f, 0f);
		++m_LineIndex;
	}

	public Vector3 SetGuildeLine(Vector3 _startPos, Vector3 _EndPos, float ballRadius, bool _isEnd = false) {

		bool isSpin = panelPopupBallSpin.IsSpin;

		if(m_LineIndex == m_LineRendere.Length) {
			return Vector3.zero;
		}
		
		m_LineRendere[m_LineIndex].gameObject.SetActive(true);
		m_GuideLinePos.Clear();
		Vector3 spinDir = panelPopupBallSpin.SpinDir;
		float spinPower = panelPopupBallSpin.SpinPower;

		Vector3 tmpVec = Vector3.zero;
		m_GuideLinePos.Add(_startPos);
		for( int i = 1 ; i < 5 ; ++i )
		{	
			// Five points at quarter steps from start to end, so the segment is straight.
			tmpVec +=  (_EndPos - _startPos ) / 4f;
			m_GuideLinePos.Add(_startPos + tmpVec);
		}

		// An end segment fades to zero alpha and is remembered so Clear can restore it.
		if(_isEnd == true) {
			m_LineRendere[m_LineIndex].endColor = new Color(1f, 1f, 1f, 0f);
			m_EndIndex = m_LineIndex;
		}

		m_LineRendere[m_LineIndex].numPositions = m_GuideLinePos.Count;
		m_LineRendere[m_LineIndex].SetPositions(m_GuideLinePos.ToArray());
		// Returns this segment's last point, then moves m_LineIndex on to the next slot.
		return m_LineRendere[m_LineIndex].GetPosition(m_LineRendere[m_LineIndex++].numPositions - 1);
	}

	public void SetGuideLineTexture(EBallState _type) {
		// Indexes m_LineRendere with the same i, so it needs at least as many renderers as
		// m_baseGuideLine entries; states without a case leave the lines unchanged.
		for( int i = 0; i < m_baseGuideLine.Length; i++ )
		{
			switch(_type)
			{
			case EBallState.Tee:
				m_baseGuideLine[i].SetGuideLineTexture(_type, m_DriverLineTexture, 1.5f);
				m_LineRendere[i].endWidth = 0.6f;
				m_LineRendere[i].startWidth = 0.6f;
				break;
			case EBallState.FairWay:
				m_baseGuideLine[i].SetGuideLineTexture(_type, m_IronLineTexture, 1.5f);
				m_LineRendere[i].endWidth = 0.6f;
				m_LineRendere[i].startWidth = 0.6f;
				break;
			case EBallState.Bunker:
				m_baseGuideLine[i].SetGuideLineTexture(_type, m_WedgeLineTexture, 1f);
				m_LineRendere[i].endWidth = 0.6f;
				m_LineRendere[i].startWidth = 0.6f;
				break;
			case EBallState.Green:
				m_baseGuideLine[i].SetGuideLineTexture(_type, m_PutterLineTexture, 0.6f);
				m_LineRendere[i].endWidth = 0.9f;
				m_LineRendere[i].startWidth = 0.9f;
				break;
			}
		}
	}

	public void SetmainTextureScale(Vector2 _scale) {
		for(int i = 0; i < m_LineRendere.Length; i++)
		{
			// Renderer.material gives each line its own material instance, so the scale is set on
			// every line separately.
			m_LineRendere[i].material.mainTextureScale = _scale;
		}
	}
}
