/*
 * Holds the layout of one round: SetObjectLink finds the start points and the obstacle, wealth and
 * item-box groups among the direct children by name, and Initialize then shuffles item boxes and
 * swaps marker positions before starting a 0.2 s loop. Objects registered through AddObject are
 * binned by their nearest bound and kept sorted by distance from the start point. Each tick, the
 * loop finds the bound nearest the camera and walks its objects, plus its neighbours' if under the
 * cap, to collect visible ones needing shadows or a jewel shine, then hands them to the shadow
 * pool and the effect manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rectangle on the XZ plane whose Center is valid only after CalculateCenter runs on the current
/// edges; with Left -2, Right 4, Bottom 0 and Top 10, Center is (1,0,5) and Size is (6,5,10).
/// </summary>
[Serializable]
public class BoundInfo
{
	public int Index;
	
	public float Left;
	public float Right;
	public float Top;
	public float Bottom;
	
	public Vector3 Center = Vector3.zero;	
	private Vector3 m_Size = Vector3.zero;
	/// <summary>
	/// Rebuilt from the edges on every read, with a fixed height of 5.
	/// </summary>
	public Vector3 Size
	{
		get
		{
			m_Size.x = Right - Left;
			m_Size.y = 5f;
			m_Size.z = Top-Bottom;
			return m_Size;
		}
	}

	public void CalculateCenter()
	{
		Center.x = (Left + Right)/2f;
		Center.y = 0;
		Center.z = (Top+Bottom)/2f;
	}
}

[Serializable]
public class BoundObject
{
	public int Index;
	public List<ObjectBase> listObjects = new List<ObjectBase>();

	/// <summary>
	/// Orders objects nearest first by horizontal distance from start_pos, ignoring height;
	/// List.Sort is unstable, so objects at equal distance may end up in any order.
	/// </summary>
	public void ListSort(Vector3 start_pos)
	{
		Vector3 obj_pos = Vector3.zero;
		Vector3 obj_pos2 = Vector3.zero;
		float dis = 0f;
		float dis2 = 0f;
		listObjects.Sort(delegate(ObjectBase obj1, ObjectBase obj2) 
		{
			obj_pos = obj1._position;
			obj_pos.y = 0;

			obj_pos2 = obj2._position;
			obj_pos2.y = 0;

			dis = Vector3.Distance(start_pos, obj_pos);
			dis2 = Vector3.Distance(start_pos, obj_pos2);
			if(dis > dis2)
				return 1;
			else if(dis < dis2)
				return -1;

			return 0;
		});
	}
}

// 시작화면 시점비구간 저장
public class RoundPresetBase : MonoBehaviourObject
{
	private Transform m_StartPoint = null;					// 시작 위치.
	private Transform m_StartPoint2 = null;					// 시작 위치.
	private GameObject m_Obstacles = null;					// 장애물 디비
	private GameObject m_Wealths = null;					// 보물 디비
	private ItemBoxShuffle m_ItemBoxs = null;				// 보물 디비
	
	// 맵 위치 변경될 것들
	public List<Transform> m_PositionChange = new List<Transform>();

	// 카메라에 보일 조건
	[HideInInspector]
	public List<BoundInfo> m_listBounds = new List<BoundInfo>(); 		// 바운더리
	[HideInInspector]
	public List<BoundObject> m_listBoundObject = new List<BoundObject>(); // 바운더리 마다 오브젝트 저장	

	// 시작 시점
	// 자식 오브젝트 연결
	public Transform GetWealthParent()
	{
		return (m_Wealths == null) ? null : m_Wealths.transform;
	}
	
	// 시작 시점
	// 자식 오브젝트 연결
	public Transform GetObstracleParent()
	{
		return (m_Obstacles == null) ? null : m_Obstacles.transform;
	}

	public Transform GetItemBoxParent()
	{
		return (m_ItemBoxs == null) ? null : m_ItemBoxs.transform;
	}

	public void HideItemBox()
	{
		if(m_ItemBoxs != null)
			m_ItemBoxs.HideItemBox();
	}

	/// <summary>
	/// Falls back to m_StartPoint when the second point is missing, and to the origin when neither
	/// exists.
	/// </summary>
	public Vector3 GetStartPostion(bool isFirst)
	{
		Vector3 originPos = Vector3.zero;
		if(m_StartPoint != null)
		{
			originPos = m_StartPoint.position;
		}

		// 대전에서 1만 여기로 들어옴
		if(!isFirst && m_StartPoint2 != null)
		{
			originPos = m_StartPoint2.position;
		}

		return originPos;
	}


	public void Initialize()
	{
		// Linking must come first because the item-box shuffle uses the group it finds.
		SetObjectLink();
		// 보물 상자 랜덤에 의한 변경필요
		SetItemBoxShuffle();
		// OB 마크 위치 이동 (재미요소)
		SetPositionChange();

		StartCoroutine( UpdateCoroutine() );
	}

	public void SetObjectLink()
	{
		Transform tChild = null;

		int childCount = _transform.childCount;
		string tName = String.Empty;
		for(int i = 0 ; i < childCount ; i++)
		{

			tChild = _transform.GetChild(i);
			if(tChild != null)
			{
				tName = tChild.name.ToLower();
				// Checked before "startpoint" because this name also contains "startpoint"; a
				// later child matching the same kind overwrites an earlier one.
				if (tName.Contains("startpoint2")) // 시작위치
				{
					m_StartPoint2 = tChild;
				}
				else if (tName.Contains("startpoint")) // 시작위치
				{
					m_StartPoint = tChild;
				}
				else if(tName.Contains("obstacle")) // 장애물 : 폭팔핀
				{
					m_Obstacles = tChild.gameObject;
				}
				else if(tName.Contains("itembox")) // 보물상자 : 코인
				{
					m_ItemBoxs = tChild.GetComponent<ItemBoxShuffle>();
				}
				else if(tName.Contains("wealth")) // 재물 : 코인
				{
					m_Wealths = tChild.gameObject;
				}
			}
		}
	}

	public void SetPositionChange()
	{
		if(m_PositionChange.Count <= 0)
			return;

		Vector3 tTempPos = Vector3.zero;
		int tIndex = 0;
		// Swaps positions from the last entry down with a random entry at or below it; with three
		// entries, index 2 swaps with one of 0 to 2, then index 1 with 0 or 1. A null entry at
		// either end skips the swap, and each swapped entry then receives MoveHeight.
		for(int i = m_PositionChange.Count - 1 ; i >= 0; i--)
		{
			if(m_PositionChange[i] == null)
				continue;

			if(GolfPlayerManager.Instance.IsSingleGame())
				tIndex = UnityEngine.Random.Range(0, i + 1);
			else
				tIndex = Utility.RandomRange(0, i + 1);

			if(m_PositionChange[tIndex] == null)
				continue;

			tTempPos = m_PositionChange[tIndex].position;
			m_PositionChange[tIndex].position = m_PositionChange[i].position;
			m_PositionChange[i].position = tTempPos;

			m_PositionChange[i].SendMessage("MoveHeight", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void EndGame()
	{
		if(m_Obstacles != null) 
			m_Obstacles.SetActive(false);
		
		if(m_Wealths != null) 
			m_Wealths.SetActive(false);
	}

	public void ShowItemBox()
	{
		if(m_ItemBoxs != null)
			m_ItemBoxs.SetActive(true);
	}

	public void SetItemBoxShuffle()
	{
		if(m_ItemBoxs != null)
			m_ItemBoxs.SetItemBoxShuffle();
	}

	/// <summary>
	/// Reset each tick and shared by up to three ShadowUpdate passes, so the cap applies per tick,
	/// not per bound.
	/// </summary>
	private int m_ShadowActivCount = 0;
	private List<ObjectBase> m_ListUseShadowNearObject = new List<ObjectBase>();
	/// <summary>
	/// Grows only during jewel ticks, holds at most 10 picks, and is emptied by SetJewelUpdate.
	/// </summary>
	private int m_jewelShineCount = 0;
	private List<ObjectBase> m_ListUseJewelShineNearObject = new List<ObjectBase>();
	private IEnumerator UpdateCoroutine()
	{
		Vector3 camera_pos = Vector3.zero;
		int key = 0;
		float mindis = float.MaxValue, dis = 0;
		bool isBack = false;
		bool isJewelUpdate = false;
		float JewelUpdateTime = -1f;
		while(true)
		{
			m_ListUseShadowNearObject.Clear();
			camera_pos = Camera.main.transform.position;
			camera_pos.y = 0f;
			key = 0;
			mindis = float.MaxValue;
			dis = 0;
			isBack = false;
			isJewelUpdate = false;

			// Jewel ticks alternate with a 5 s wait: a tick with the timer at zero or below arms a
			// deadline, and the first tick past that deadline resets the timer so the following
			// tick is a jewel tick.
			if(JewelUpdateTime <= 0)
			{
				isJewelUpdate = true;
				JewelUpdateTime = TimeHelper.realtimeSinceStartup + 5f;
			}
			else if(TimeHelper.realtimeSinceStartup >= JewelUpdateTime)
				JewelUpdateTime = 0;

			// Camera and bound centres both have y set to zero, so this picks the nearest bound on
			// the ground plane; isBack is true when that bound's centre has a larger z than the
			// camera.
			for(int i = 0 ; i < m_listBounds.Count ; i++)
			{
				if(m_listBounds[i] == null)
					continue;
				
				dis = Vector3.Distance(m_listBounds[i].Center, camera_pos);
				if(mindis > dis)
				{
					key = i;
					mindis = dis;

					if(m_listBounds[key].Center.z > camera_pos.z)
						isBack = true;
					else
						isBack = false;
				}
			}

			m_ShadowActivCount = 0;
			// If the nearest bound does not reach the cap, the next bound is walked forward and
			// then the previous one backward; out-of-range indexes return false and fall through.
			bool isComplete = ShadowUpdate(key, isBack, isJewelUpdate, ref camera_pos);
			if(!isComplete)
				isComplete = ShadowUpdate(key + 1, false, isJewelUpdate, ref camera_pos);
			if(!isComplete)
				isComplete = ShadowUpdate(key - 1, true, isJewelUpdate, ref camera_pos);

			SetShadow();

			// 보석 제어
			if(isJewelUpdate && m_ListUseJewelShineNearObject.Count > 0)
				SetJewelUpdate();

			yield return new WaitForSecondsRealtime(0.2f);
		}
	}

	/// <summary>
	/// Uses the full 3D distance to each centre, whose y is 0, and relies on m_listBoundObject
	/// lining up with m_listBounds; with no bounds, the object goes to entry 0 if one exists. Needs
	/// m_StartPoint for the re-sort.
	/// </summary>
	public void AddObject(ObjectBase obj)
	{
		int index = 0;
		float minDis = float.MaxValue, dis = 0f;
		for(int i = 0; i < m_listBounds.Count; i++)
		{
			if(m_listBounds[i] == null)
				continue;
			
			dis = Vector3.Distance(m_listBounds[i].Center, obj._position);
			if(minDis > dis)
			{
				index = i;
				minDis = dis;
			}
		}

		if(index < m_listBoundObject.Count)
		{
			m_listBoundObject[index].listObjects.Add(obj);

			Vector3 start_pos = m_StartPoint.position;
			start_pos.y = 0;
			m_listBoundObject[index].ListSort(start_pos);
		}
	}

	private bool ShadowUpdate(int groupid, bool isBack, bool isJewelUpdate, ref Vector3 camera_pos)
	{
		if(groupid < 0 || groupid >= m_listBoundObject.Count)
			return false;

		ObjectBase tObj = null;
		int listSize = m_listBoundObject[groupid].listObjects.Count;
		Vector3 tViewPoint = Vector3.zero;
		// Forward walks go from the start point outward and backward walks from the far end, since
		// the lists are sorted by distance from the start.
		if(isBack == false)
		{
			for(int i = 0 ; i < listSize ; i++)
			{
				tObj = m_listBoundObject[groupid].listObjects[i];
				if(tObj == null || tObj._activeSelf == false)
					continue;
					
				if((int)tObj.m_ShadowType == 0) // 가까운 애들만 계산
					continue;

				// 카메라 시점에 보이는지?
				tViewPoint = Camera.main.WorldToViewportPoint(tObj._position);
				if(tViewPoint.x > 0 && tViewPoint.x < 1.0f && tViewPoint.y > 0 && tViewPoint.y < 1.0f)
				{
					// An object still owning its shadow only marks it for refresh; only the others
					// queue for a new one from the pool.
					if(tObj.m_ShadowObj != null && tObj.m_ShadowObj.Parent == tObj) // 전에 자리있었다면
						tObj.m_ShadowObj.m_isRefresh = true;
					else
						m_ListUseShadowNearObject.Add(tObj);

					// 보석 제어
					if(isJewelUpdate)
					{
						if(tObj.m_MoveType == CommonDefine.ObjectTypes.Wealth)
						{
							if(m_jewelShineCount < 10)
							{
								// Range(0, 100) returns 0 to 99, so values 71 to 99 pass, giving
								// 29 chances in 100.
								if(UnityEngine.Random.Range(0, 100) > 70)
								{
									m_ListUseJewelShineNearObject.Add(tObj);
									m_jewelShineCount ++;
								}
							}
						}
					}

					m_ShadowActivCount ++;
				}

				// 100개 이상 보일 필요 없음.
				if(m_ShadowActivCount > 100)
					return true;
			}

			// False lets the caller try another bound; true means the 101st visible object was
			// counted.
			return false;
		}

		for(int i = listSize - 1 ; i >= 0 ; i--)
		{
			tObj = m_listBoundObject[groupid].listObjects[i];
			if(tObj == null || tObj._activeSelf == false)
				continue;

			if((int)tObj.m_ShadowType == 0) // 가까운 애들만 계산
				continue;

			// 카메라 시점에 보이는지?
			tViewPoint = Camera.main.WorldToViewportPoint(tObj._position);
			if(tViewPoint.x > 0 && tViewPoint.x < 1.0f && tViewPoint.y > 0 && tViewPoint.y < 1.0f)
			{
				if(tObj.m_ShadowObj != null && tObj.m_ShadowObj.Parent == tObj) // 전에 자리있었다면
					tObj.m_ShadowObj.m_isRefresh = true;
				else
					m_ListUseShadowNearObject.Add(tObj);

				// 보석 제어
				if(isJewelUpdate)
				{
					if(tObj.m_MoveType == CommonDefine.ObjectTypes.Wealth)
					{
						if(m_jewelShineCount < 10)
						{
							if(UnityEngine.Random.Range(0, 100) > 70)
							{
								m_ListUseJewelShineNearObject.Add(tObj);
								m_jewelShineCount ++;
							}
						}
					}
				}

				m_ShadowActivCount ++;
			}

			// 100개 이상 보일 필요 없음.
			if(m_ShadowActivCount > 100)
				return true;
		}

		return false;
	}

	private void SetJewelUpdate()
	{
		// The effect manager receives the list by ref before it is cleared here, which also resets
		// the pick count for the next jewel tick.
		GolfEffectManager.Instance.SetJewelShineEffect(ref m_ListUseJewelShineNearObject);
		m_jewelShineCount = 0;
		m_ListUseJewelShineNearObject.Clear();
	}

	private void SetShadow()
	{
		// Pool slots are handed out by index, so queued objects beyond GetUseAbleShadowCount get
		// no shadow this tick, and a shadow is activated only when SetShadowInfo accepts the
		// object.
		ResourceManager.RefreshShadow();

		// 그림자 할당
		int tCount = m_ListUseShadowNearObject.Count;
		if(tCount > 0)
		{
			SimpleShadowObject tShadow = null;
			int tUseAbleIndex = ResourceManager.GetUseAbleShadowCount();
			int tTotalCount = m_ListUseShadowNearObject.Count;
			for(int i = 0 ; i < tTotalCount ; i++)
			{
				if(i >= tUseAbleIndex)
					break;
					
				tShadow = ResourceManager.GetUseAbleShadow(i);
				if(tShadow.SetShadowInfo(m_ListUseShadowNearObject[i]) == true)
					tShadow.SetActive(true);
			}
		}
	}
}
