/*
 * Builds a row of animated walls: every child with an Animation and a clip gets a copy of the
 * first resource transform, and its animation state is recorded and restarted.
 * SetAnimationPlayTime seeks all recorded states on one shared timeline, with each wall starting
 * m_DelayAnimation later than the one before. Initialize seeks to time 0. DestroyModelObject
 * removes the spawned copies when the base model is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoleWall : ObstacleBase {
	
	
	/// <summary>
	/// 벽 애니메이션 상태
	/// </summary>
	private List<AnimationState> m_WallAniStates = new List<AnimationState>();
	private List<GameObject> m_WallChild = new List<GameObject>();
	
	public override void Initialize ()
	{
		base.Initialize ();
		SetAnimationPlayTime(0);

	}
	
	protected override bool SetResourceInfo(ObstacleInfo info)
	{
		if(base.SetResourceInfo(info)){
			if(info.m_Trasnforms.Count>0 && info.m_Trasnforms[0]!=null){
				GameObject MoleWallChildObj = info.m_Trasnforms[0].gameObject;
				GameObject instant = null;

				// Both lists are cleared before rebuilding, and each child adds to both lists in
				// the same step, so index i in each list refers to the same child.
				m_WallChild.Clear();
				m_WallAniStates.Clear();

				int loop = _transform.childCount;
				Transform child = null;
				Animation childAni = null;
				Vector3 localPos = info.m_Trasnforms[0].localPosition;
				Vector3 localScale = info.m_Trasnforms[0].localScale;
				Quaternion localRot = info.m_Trasnforms[0].localRotation;

				for(var i=0;i<loop; i++){
					child = _transform.GetChild(i);
					if(child == null){
						continue;
					}

					childAni = child.GetComponent<Animation>();
					if(childAni == null || childAni.clip == null){
						continue;
					}

					instant = (GameObject)Instantiate (MoleWallChildObj);
					instant.transform.parent = child;
					instant.transform.localPosition = localPos;
					instant.transform.localRotation = localRot;
					instant.transform.localScale = localScale;
					instant.name = MoleWallChildObj.name;
					instant.SetActive(true);

					m_WallChild.Add(instant);

					m_WallAniStates.Add(childAni[childAni.clip.name]);
					childAni.Stop();
					childAni.Play();
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 지원 / Animation play 시간 설정
	/// </summary>
	public override void SetAnimationPlayTime(float time)
	{
		float delay = 0;
		for(var i=0;i<m_WallAniStates.Count; i++){
			if(m_WallAniStates[i]!=null){
				// Wall i lags by i times the delay, and a negative offset wraps into the previous
				// cycle. With a delay of 0.5, length 2 and time 0.3, wall 0 sits at 0.3 and wall 1
				// at (2 + 0.3 - 0.5) % 2 = 1.8.
				delay = m_DelayAnimation*i;
				if(time>=delay){
					m_WallAniStates[i].time = (time-delay)%m_WallAniStates[i].length;
				}else{
					m_WallAniStates[i].time = (m_WallAniStates[i].length+time-delay)%m_WallAniStates[i].length;
				}
			}
		}
	}

	public override bool DestroyModelObject()
	{
		if(base.DestroyModelObject()){
			for(int i=0, loop = m_WallChild.Count; i<loop; i++){
				if(m_WallChild[i]==null){
					continue;
				}
				Destroy(m_WallChild[i]);
			}
			return true;
		}
		return false;
	}
}
