/*
 * A breakable glass obstacle. Each hit lowers a remaining-hit counter. While hits remain, the wall
 * parts are shifted sideways, made more transparent and given the crash texture. Once the counter
 * reaches zero, the collider is turned off and each part flies along a prepared arc and is hidden
 * when it lands. Initialize builds one ArcMissile per part in m_WallParts, so only parts already
 * supplied by SetResourceInfo get an arc. A copy of the previous count lets callers detect a
 * change and acknowledge it.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 유리 벽
/// </summary>
public class GlassWall : ObstacleBase
{
	/// <summary>
	/// 최초 Texture
	/// </summary>
	private Texture m_OriTexture;

	/// <summary>
	/// 부셔진 후 Texture
	/// </summary>
	private Texture m_CrashTexture;

	/// <summary>
	/// 변경전 100파워
	/// </summary>
	public int m_DefalutPower = 30;

	/// <summary>
	/// Wall 부서짐 카운트
	/// </summary>
	public int m_CrashCount = 2;

	/// <summary>
	/// 유리 벽 색상 감소폭
	/// </summary>
	public float m_PowerDecrease = 0.2f;

	/// <summary>
	/// 유리벽 강제 조각 내기 용 떨어지는 건 //0.1f정도 개인적으로 생각
	/// </summary>
	public float m_MoveGlass = 0.1f;

	public bool isChangeShader = true;

	/// <summary>
	/// 포물선 Missile 경로
	/// </summary>
	private List<ArcMissile> m_listArcMissile = new List<ArcMissile>();

	private int m_PrevCrashCount = 2;

	/// <summary>
	/// True when m_CrashCount differs from the copy last stored by Initialize,
	/// RefreshPrevCrashCount or SetCrashCount, i.e. a change nobody has acknowledged yet.
	/// </summary>
	public bool IsChangeCrashCount{
		get{
			if(m_PrevCrashCount != m_CrashCount){
				return true;
			}
			return false;
		}
	}

	public void RefreshPrevCrashCount(){
		m_PrevCrashCount = m_CrashCount;
	}

	/// <summary>
	/// Applies a count received from elsewhere. It cracks the wall only when the value actually
	/// changed, and it always syncs the previous copy so IsChangeCrashCount reads false afterwards.
	/// </summary>
	public void SetCrashCount(int count){
		if(m_CrashCount != count){
			m_CrashCount = count;
			CrackWall();
		}
		m_PrevCrashCount = count;
	}

	/// <summary>
	/// Wall 조각 리스트
	/// </summary>
	private List<Transform> m_WallParts = new List<Transform>();
	
	public override void Initialize()
	{
		base.Initialize();
		m_PrevCrashCount = m_CrashCount;

		ArcMissile arcMissile = null;
		float dis = 0;
		float angle = 0;
		Vector3 destVec = Vector3.zero;
		for(int i = 0, loop = m_WallParts.Count; i < loop; i++)
		{
			if(m_WallParts[i] == null){
				continue;
			}
			// Each part gets a landing point 3 to 5 units away from its current position, in a
			// random horizontal direction.
			dis = Random.Range(3f, 5f);
			angle = Random.Range(0f,360f);
			destVec = Quaternion.Euler(0,angle, 0) * Vector3.forward;
			destVec.Normalize();
		
			destVec = m_WallParts[i].position + (destVec*dis);
			RaycastHit hitInfo;
			// 아래쪽 충돌체킹 (못찾으면 위치를 나둔다.)
			if(Physics.Raycast(new Vector3(destVec.x,10,destVec.z),-Vector3.up,out hitInfo,100)){
				destVec.y = hitInfo.point.y;
			}


			// The missile is created inactive, and CollisionGlassWall starts it when the wall
			// breaks.
			arcMissile = m_WallParts[i].gameObject.AddComponent<ArcMissile>();
			arcMissile.m_MoveTime = 0.5f;
			arcMissile.m_MaxHeight = Random.Range(3f,10f);

			arcMissile.InitializeMoveParams(destVec, 0.2f, null, null, null, true, false, false, false, true);
			arcMissile.SetMoveActive(false);
			
			m_listArcMissile.Add(arcMissile);
		}
	}

	protected override bool SetResourceInfo(ObstacleInfo info)
	{
		if(base.SetResourceInfo(info)){
			if(info.m_Textures.Count>=2){
				m_OriTexture = info.m_Textures[0];
				m_CrashTexture = info.m_Textures[1];
			}
			// The part list is replaced even when fewer than two textures were given, in which
			// case the textures stay as they were.
			m_WallParts = info.m_Trasnforms;
			return true;
		}
		return false;
	}

	/// <summary>
	/// End-of-move callback handed to each ArcMissile. It hides the part that finished its arc.
	/// </summary>
	public void OnCompleteMove(GameObject go){
		if(go != null){
			go.SetActive (false);
		}
	}

	/// <summary>
	/// Overwrites the counter with a received value and runs the same crack-or-break step as a
	/// local hit, discarding its result.
	/// </summary>
	public void ReciveCollisonGlassWall(int crashCount){
		m_CrashCount = crashCount;
		CollisionGlassWall();
	}

	/// <summary>
	/// 유리벽 Collison
	/// </summary>
	/// <param name="Power">Power.</param>
	public bool OnCollisonGlassWall(int ballPower){
		// Integer division decides the damage. With m_DefalutPower 30, a power of 75 removes 2, so
		// a count of 2 drops to 0 and the wall breaks. A power of 30 or less removes only 1.
		if(ballPower>m_DefalutPower){
			m_CrashCount-=ballPower/m_DefalutPower;
		}else{
			m_CrashCount--;
		}

		return CollisionGlassWall ();
	}

	/// <summary>
	/// Returns false while hits remain, after cracking and playing sound 0. Returns true once
	/// broken. If no arc missiles were built, the whole obstacle is deactivated instead of
	/// scattering parts.
	/// </summary>
	private bool CollisionGlassWall(){
		if(m_CrashCount>0){
			CrackWall();
			CollisonAudioPlay(0);
			return false;
		}


		if(_collider!=null){
			_collider.enabled = false;
		}

		if(m_listArcMissile.Count>0){
			for(int i=0;i<m_listArcMissile.Count;i++){
				if(m_listArcMissile[i] == null){
					continue;
				}
				m_listArcMissile[i].OnEndMove(OnCompleteMove);
				m_listArcMissile[i].SetMoveActive(true);
			}
		}else{
			SetActive(false);
		}

		CollisonAudioPlay(1);
		return true;
	}

	/// <summary>
	/// 벽 깨지기
	/// </summary>
	private void CrackWall(){
		// i flips between -1 and +1, so successive non-null parts move left and right by
		// m_MoveGlass. Each crack adds to the offsets of earlier cracks.
		int i = -1;
		Vector3 vector = Vector3.zero;
		Renderer mat = null;
		for(int j = 0, loop = m_WallParts.Count; j < loop; j++)
		{
			if(m_WallParts[j] == null){
				continue;
			}
			vector = m_WallParts[j].localPosition;

			vector.x += m_MoveGlass*i;
			m_WallParts[j].localPosition = vector;
			i=i*-1;

			mat = m_WallParts[j].GetComponent<Renderer>();
			if(mat!=null && mat.material!=null){
				if(isChangeShader)
				{
					if (!mat.material.shader.name.Equals ("Unlit/TransparentAlpha")) {
						mat.material.shader = Shader.Find("Unlit/TransparentAlpha");
					}

					// Each crack lowers _Alpha by 0.2, floored at 0.5; for example 1.0, then 0.8,
					// 0.6, 0.5.
					float alpha = mat.material.GetFloat("_Alpha");
					alpha -= 0.2f;
					if(alpha < 0.5f)
					{
						alpha = 0.5f;
					}
					mat.material.SetFloat ("_Alpha", alpha);
				}

				mat.material.mainTexture = m_CrashTexture;
			}
		}
	}
}
