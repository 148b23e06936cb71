/*
 * Holds the golf round in play. It loads the round, using an additive scene for tutorials and the
 * stage loader otherwise, registers the round's jewels, obstacles, item boxes, chutes, bridges and
 * rotating ground in its lists, and drives them. SetRoundInfo must run before CreateRound, because
 * LoadRound and CreateRoundPreset read the stored map info and preset index. Loading ends in
 * SetRoundPreset, whose SetRound fills the lists. LateUpdate pulls or pushes tracked objects
 * relative to registered balls and finishes pending scene unloads. In multiplayer,
 * GetServerSendInfo writes local changes into a turn result, SetServerSendInfo applies a received
 * one, and the Network* methods replay events from ball path packets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A single instance is reached through Instance. Its state lives in the fields below and is reset
/// by UnLoadRound (full reset), EndGame (lists only, round stays loaded) and Clear (map selection
/// plus UnLoadRound).
/// </summary>
public class RoundManager : MonoBehaviourObject {
    /// <summary>
    /// Root component of the loaded round, set by LoadSceneComplete or LoadSceneCoroutine and
    /// nulled by UnLoadRound. Most getters return a fixed default while it is null.
    /// </summary>
    private RoundBase m_CurrRound;
    /// <summary>
    /// Chutes, rotating ground and bridges are gathered from the round's children in SetRound and
    /// stay null until then, which is why each loop over them checks the array for null first.
    /// </summary>
    private RoundChutes[] m_RoundChutes;
    private RotateGround[] m_RotateGround;
    private RoundBridge[] m_RoundBridge;
    /// <summary>
    /// Row from DataManager for the selected map, stored by SetRoundInfo. LoadRound,
    /// CreateRoundPreset and SetTableData read it, so it must be set before a round is created;
    /// Clear nulls it.
    /// </summary>
    private ReferenceTable.CRefStageMap m_CurrMapInfo;
    private int m_CurrRoundID;
    private int m_SelectRoundID;
    private bool m_IsAIPlay;
    /// <summary>
    /// Smallest m_Point among the round's steal jewels. UnLoadRound and SetRound reset it to a
    /// large value so the first jewel seen replaces it; a round with no steal jewels keeps that
    /// large value.
    /// </summary>
    private int m_JewelMinPoint;
    /// <summary>
    /// Hole cup transform from the round, turned by SetWindDirHoleFlag and nulled on unload.
    /// </summary>
    private Transform m_Hole;

    /// <summary>
    /// Set once UI draw call objects have been moved into the round scene. UpdateUnloadWait then
    /// moves them back to the MiniGolf scene before unloading, so they are not destroyed along with
    /// the round scene.
    /// </summary>
    private bool m_isUpdateUIDrawCall;

    /// <summary>
    /// Handle of the running async unload. IsUnloadScene stays false until it reports done;
    /// LoadScene nulls it for a new scene.
    /// </summary>
    private AsyncOperation m_UnloadScene;
    /// <summary>
    /// True from LoadScene until the unload of that scene is started. When it is false, an unload
    /// request has nothing to unload and is dropped.
    /// </summary>
    private bool m_isAddScene;
    /// <summary>
    /// Set by UnLoadScene. While it is true, LateUpdate calls UpdateUnloadWait each frame and
    /// IsUnloadScene reports false.
    /// </summary>
    private bool m_isUnloadSceneStart;
    private Scene m_AddScene;
    private bool m_LoadComplete;
    private bool m_LoadPresetComplete;

    /// <summary>
    /// Loads non-tutorial stages and calls LoadSceneComplete when done; its RoundPreset is handed
    /// to the round there.
    /// </summary>
    private AssetLoaderStage m_StageLoader = new AssetLoaderStage();

    /// <summary>
    /// Floor for the pull and push lerp rate: a ball slower than this still moves objects at this
    /// rate. m_WealthMaxSpeed caps the ball speed used as the rate.
    /// </summary>
    public float m_WealthSpeed = 5.0f;
    public float m_WealthMaxSpeed = 20.0f;
    public float m_StealJewelHideTime = 0.3f;
    public float m_StealJewelShowTime = 0.1f;

    /// <summary>
    /// Steal jewel templates of the round, sorted by m_Point in descending order in SetRound.
    /// StealScore splits a score over them greedily, and CreateWealth(size) takes its prefab from
    /// them.
    /// </summary>
    private List<WealthBase> m_PointWealths = new List<WealthBase>();
    /// <summary>
    /// Jewels from StealScore still flying along their arc; WealthColliderOn looks them up and
    /// OnCompleteArc drops them.
    /// </summary>
    private List<WealthBase> m_StealWealth = new List<WealthBase>();

    //서버가 알려주는 오브젝트 목록(충돌체크해서 목록에서 제거)
    private List<List<WealthBase>> m_ListServerWealths = new List<List<WealthBase>>();
    /// <summary>
    /// Obstacles whose state is synced with the server. SetRound adds only the listed types and
    /// only in a network game, and the sync methods drop entries that are destroyed or finished.
    /// </summary>
    private List<ObstacleBase> m_ListServerObstacles = new List<ObstacleBase>(); 
    /// <summary>
    /// Item boxes synced with the server, filled in SetRound for network games and by
    /// GetServerSendInfo for boxes created during play.
    /// </summary>
    private List<ItemBox> m_ListServerItemBoxs = new List<ItemBox>();
    /// <summary>
    /// Moving bombs of the round, filled in SetRound whether or not the game is networked; exposed
    /// through MoveBombs.
    /// </summary>
    private List<MoveBomb> m_MoveBombs = new List<MoveBomb>();
    //서버에게 보내줘야 할 오브젝트 목록
    private List<ObjectBase> m_ListDynamicServerSendObject = new List<ObjectBase>();

    //이동하는 오브젝트
    private List<ObjectBase> m_ListMoveObject = new List<ObjectBase>();
    //추적하는 오브젝트 추가 {chace, pull}
    private List<ObjectDistance> m_ListPullObject = new List<ObjectDistance>();
    //추가하는 오브젝트 {chace, push}
    private List<ObjectDistance> m_ListPushObject = new List<ObjectDistance>();

    /// <summary>
    /// Positions captured in SetRound from the round's hole check trigger and hole cup; they stay
    /// zero when no round is loaded or the transforms are missing.
    /// </summary>
    private Vector3 m_HoleCheckPos = Vector3.zero;
    private Vector3 m_HoleCupPos = Vector3.zero;

    //아이템 박스는 라운드 로드하면서 넣어준다.
    private int m_DynamicWealthLastID;
    /// <summary>
    /// Counters that hand out IDs to objects created during play. UnLoadRound starts them at 5000,
    /// 15000 and 200. An object given a server ID at or above a counter pushes that counter past
    /// it, so later local IDs do not collide. GetServerSendInfo tells the kinds apart by these
    /// ranges.
    /// </summary>
    private int m_DynamicObstcaleLastID;
    private int m_DynamicItemBoxID;

    //애니메이션 관련
    private float m_AniTime = 0.0f;
    /// <summary>
    /// State of the round's animation clip, set by StartRoundAnimation. SetAnimationPlayTime
    /// returns early and GetAniTime returns 0 while it is null.
    /// </summary>
    private AnimationState m_AnimationState = null;
    /// <summary>
    /// Obstacles flagged m_IsAniControl that receive the same animation time as the round.
    /// StartRoundAnimation only starts the clip when this list is not empty.
    /// </summary>
    private List<ObstacleBase> m_ListAniControllObstacles = new List<ObstacleBase>();
    /// <summary>
    /// Obstacles with Is3DSound, whose 3D sound PlayRoundBGM starts along with the round music.
    /// </summary>
    private List<ObstacleBase> m_List3DSoundObstacles = new List<ObstacleBase>();

    #region Singleton

    private static RoundManager s_instance = null;

    /// <summary>
    /// Preset number used to build the preset resource path; it starts at 1 and is replaced by
    /// SetRoundInfo.
    /// </summary>
    private int m_RoundPrestIndex = 1;

    #endregion

    /// <summary>
    /// Returns the cached instance, else the first RoundManager found in loaded scenes, else one
    /// created through Utility.EditmodeCreateGameObject, and caches the result.
    /// </summary>
    public static RoundManager Instance {
        get {
            if (s_instance == null) {
                s_instance = GameObject.FindObjectOfType(typeof(RoundManager)) as RoundManager;
                if (s_instance == null) {
                    s_instance = Utility.EditmodeCreateGameObject<RoundManager>("RoundManager");
                }
            }
            return s_instance;
        }
    }

    /// <summary>
    /// True when no unload is requested and any earlier async unload has finished. It is false
    /// while UnLoadScene's flag waits for LateUpdate or while the unload operation runs.
    /// LoadSceneCoroutine waits on this before loading again.
    /// </summary>
    public bool IsUnloadScene {
        get { return (m_UnloadScene == null || m_UnloadScene.isDone) && m_isUnloadSceneStart == false; }
    }

    public List<MoveBomb> MoveBombs {
        get {
            return m_MoveBombs;
        }
    }

    public int RoundPresetIndex {
        get {
            return m_RoundPrestIndex;
        }
    }

    public bool IsLoadComplete {
        get { return m_LoadComplete; }
    }

    public bool IsLoadPresetComplete {
        get { return m_LoadPresetComplete; }
    }

    public int JewelMinPoint {
        get { return m_JewelMinPoint; }
    }

    public int CurrRoundID {
        get { return m_CurrRoundID; }
    }

    public int SelectRoundID {
        get { return m_SelectRoundID; }
        set { m_SelectRoundID = value; }
    }

    /// <summary>
    /// On a round marked as a test map, the setter ignores the value and keeps AI off. Before a
    /// round exists, the value is taken as is.
    /// </summary>
    public bool IsAIPlay {
        get { return m_IsAIPlay; }
        set {
            if (m_CurrRound != null && m_CurrRound.m_isTestMap) {
                m_IsAIPlay = false;
            }
            else {
                m_IsAIPlay = value;
            }
        }
    }

    public List<ItemBox> ListServerItemBoxs {
        get {
            return m_ListServerItemBoxs;
        }
    }

    #region MonoBehaviorObject
    /// <summary>
    /// Object movement runs before the unload step, so objects still move in the frame an unload is
    /// started.
    /// </summary>
    private void LateUpdate() {
        UpdateObjectbase();

        if (m_isUnloadSceneStart) {
            UpdateUnloadWait();
        }
    }

    /// <summary>
    /// Handles an unload request in one of three ways. If nothing was added, the request is dropped
    /// and state reset. If the added scene is still loading, the request stays pending and this
    /// runs again next frame. Otherwise the unload is started once and the request is cleared.
    /// </summary>
    private void UpdateUnloadWait() {
        if (m_isAddScene == false) {
            m_isUpdateUIDrawCall = false;
            m_isUnloadSceneStart = false;
            m_AddScene = new Scene();
            return;
        }

        // Returning keeps m_isUnloadSceneStart set, so LateUpdate checks again next frame until
        // the scene has loaded.
        if (m_AddScene.isLoaded == false) {
            return;
        }

        // Only one unload is started per scene: m_isAddScene and m_AddScene are reset right away,
        // so a repeat request takes the first branch.
        if (m_UnloadScene == null) {
            if (m_isUpdateUIDrawCall) {
                UpdateUIDrawcallObjs("MiniGolf", false);
            }

            m_UnloadScene = SceneManager.UnloadSceneAsync(m_AddScene);
            m_isAddScene = false;
            m_AddScene = new Scene();
        }
        m_isUnloadSceneStart = false;
    }
    #endregion

    /// <summary>
    /// 라운드 내에 돌아가는 바 메쉬가 있는 지 확인
    /// </summary>
    public bool IsBounceRock() {
        if (m_CurrRound == null)
            return false;

        return m_CurrRound.m_isBounceRock;
    }

    /// <summary>
    /// 라운드 내에 슈트가 있는지 확인
    /// </summary>
    public bool IsChuteRound() {
        return m_RoundChutes != null && m_RoundChutes.Length > 0;
    }

    /// <summary>
    /// Advances every rotating ground to the given turn. In a multiplayer game, each moving bomb is
    /// told it is server-driven when it is not the local player's turn.
    /// </summary>
    public void NextPlayRound(int curr_turn) {
        NextRotateGround(curr_turn);

        if (GolfPlayerManager.Instance.IsMultiGame()) {
            bool isserverturn = !GolfPlayerManager.Instance.IsMyTurn;

            for (int index = 0 ; index < m_MoveBombs.Count ; index++) {
                if (m_MoveBombs[index] == null)
                    continue;

                m_MoveBombs[index].SetServerMove(isserverturn);
            }
        }
    }

    /// <summary>
    /// True when no non-null bomb is still moving, including when the list is empty.
    /// </summary>
    public bool IsMoveBombStop() {
        for (int index = 0 ; index < m_MoveBombs.Count ; index++) {
            if (m_MoveBombs[index] == null)
                continue;

            if(m_MoveBombs[index].IsStop() == false) {
                return false;
            }
        }
        return true;
    }


    #region Jewel Chase
    /// <summary>
    /// 아이템 박스가 공을 밀어냄 {push, item box}
    /// </summary>
    /// <param name="target">밀어낼 타겟</param>
    /// <param name="distance">거리 제한</param>
    public void AddPushObjectFromItemBox(GolfBall target, float distance) {
        if (target == null) {
            return;
        }

        for (int index = 0 ; index < m_ListPushObject.Count ; index++) {
            if (m_ListPushObject[index] == null || m_ListPushObject[index].m_Target == null) {
                continue;
            }

            if (m_ListPushObject[index].m_Target.PID == target.PID) {
                m_ListPushObject[index].m_TargetDistance = distance;
                m_ListPushObject[index].m_MoveType = CommonDefine.ObjectTypes.All;
                return;
            }
        }

        ObjectDistance obj = new ObjectDistance();
        obj.m_TargetDistance = distance;
        obj.m_Target = target;
        obj.m_MoveType = CommonDefine.ObjectTypes.All;
        m_ListPushObject.Add(obj);
    }

    /// <summary>
    /// 아이템 박스가 공을 끌어당김 {pull, item box}
    /// </summary>
    /// <param name="target">끌어당기는 타겟</param>
    /// <param name="distance">거리 제한</param>
    public void AddPullObjectFromItemBox(GolfBall target, float distance) {
        if (target == null) {
            return;
        }

        for (int index = 0 ; index < m_ListPullObject.Count ; index++) {
            if (m_ListPullObject[index] == null || m_ListPullObject[index].m_Target == null) {
                continue;
            }
            if (m_ListPullObject[index].m_Target.PID == target.PID) {
                m_ListPullObject[index].m_TargetDistance = distance;
                m_ListPullObject[index].m_MoveType = CommonDefine.ObjectTypes.All;
                return;
            }
        }

        ObjectDistance obj = new ObjectDistance();
        obj.m_TargetDistance = distance;
        obj.m_Target = target;
        obj.m_MoveType = CommonDefine.ObjectTypes.All;
        m_ListPullObject.Add(obj);
    }

    /// <summary>
    /// 보석이 공을 끌어당김 {pull, jewel}
    /// </summary> 
    /// <param name="target">끌어당기는 타겟</param>
    /// <param name="distance">거리 제한</param>
    public void AddPullJewel(GolfBall target, float distance) {
        if (target == null) {
            return;
        }

        for (int index = 0 ; index < m_ListPullObject.Count ; index++) {
            if (m_ListPullObject[index] == null || m_ListPullObject[index].m_Target == null) {
                continue;
            }
            if (m_ListPullObject[index].m_Target.PID == target.PID) {
                m_ListPullObject[index].m_TargetDistance = distance;
                m_ListPullObject[index].m_MoveType = CommonDefine.ObjectTypes.Wealth;
                return;
            }
        }

        ObjectDistance obj = new ObjectDistance();
        obj.m_TargetDistance = distance;
        obj.m_Target = target;
        obj.m_MoveType = CommonDefine.ObjectTypes.Wealth;
        m_ListPullObject.Add(obj);
    }

    /// <summary>
    /// 끌어당기는 오브젝트 제거
    /// </summary>
    /// <param name="target"></param>
    public void RemovePullObject(GolfBall target) {
        if (target == null) {
            return;
        }
        // Pull Object
        for (int index = 0 ; index < m_ListPullObject.Count ; index++) {
            if (m_ListPullObject[index] == null || m_ListPullObject[index].m_Target == null) {
                continue;
            }
            if (m_ListPullObject[index].m_Target.PID == target.PID) {
                m_ListPullObject[index].m_Target = null;
                m_ListPullObject.RemoveAt(index);
                break;
            }
        }
    }

    /// <summary>
    /// 밀어내는 오브젝트 제거
    /// </summary>
    /// <param name="target"></param>
    public void RemovePushObject(GolfBall target) {
        if (target == null) {
            return;
        }
        // Push Object
        for (int index = 0 ; index < m_ListPushObject.Count ; index++) {
            if (m_ListPushObject[index] == null || m_ListPushObject[index].m_Target == null) {
                continue;
            }
            if (m_ListPushObject[index].m_Target.PID == target.PID) {
                m_ListPushObject[index].m_Target = null;
                m_ListPushObject.RemoveAt(index);
                break;
            }
        }
    }
    #endregion
    /// <summary>
    /// 라운드에 들어있는 애니메이션을 재생하거나 정지할 때 사용하는 함수
    /// </summary>
    /// <param name="time">초</param>
    public void SetAnimationPlayTime(float time , bool isForceupdate)
    {
        if (time < 0.0f)
            return;

        if (m_AnimationState == null)
            return;

        if (isForceupdate == false) {
            // 애니메이션 틱이 실제 플레이하는 시간보다 이전 이면 업데이트 하지않음(동기화를 최대한 방지하기 위해서)
            if (time - m_AniTime <= 0.05f) {
                return;
            }
        }

        m_AniTime = time;
        m_AnimationState.time = m_AniTime;

        for (int index = 0 ; index < m_ListAniControllObstacles.Count ; index++) {
            if (m_ListAniControllObstacles[index] == null)
                continue;
            m_ListAniControllObstacles[index].SetAnimationPlayTime(m_AniTime);
        }

        SetRoundBridgeAnimation(m_AniTime);
    }

    /// <summary>
    /// Reads the clip's own time, which can move ahead of m_AniTime while the clip plays.
    /// </summary>
    public float GetAniTime() {
        if (m_AnimationState == null)
            return 0.0f;

        return m_AnimationState.time;
    }

    /// <summary>
    /// 라운드 생성 (기존 라운드 해제 후 로드)
    /// </summary>
    public void CreateRound(int roundID, int presetNum, bool tutorial = false) {
        UnLoadRound();
        LoadRound(roundID, presetNum, tutorial);
    }

    /// <summary>
    /// Callback from the stage loader. The preset is given to the round before SetRoundPreset
    /// registers objects, and SetTableData then overwrites round settings from the map row.
    /// </summary>
    public void LoadSceneComplete(RoundBase round) {
        m_CurrRound = round;
        m_CurrRound.SetRoundPreset(m_StageLoader.RoundPreset);
        SetRoundPreset();
        m_LoadComplete = true;
        SetTableData();
    }

    public void SetRoundInfo(int roundID, int _presetID) {
        m_CurrMapInfo = DataManager.Instance.GetGolfMapData(roundID);
        m_CurrRoundID = roundID;
        m_RoundPrestIndex = _presetID;
    }

    /// <summary>
    /// Only maps whose Scene field is 1 are loaded; for any other map nothing happens and
    /// IsLoadComplete stays false. Tutorials use the additive scene coroutine, and other rounds go
    /// through the stage loader, which ends in LoadSceneComplete.
    /// </summary>
    public void LoadRound(int roundID, int presetNum, bool tutorial) {
        if (m_CurrMapInfo.Scene == 1) {
            if (tutorial) {
                StartCoroutine(LoadSceneCoroutine(m_CurrMapInfo.MapAssetID, presetNum, tutorial));
            }
            else {
                m_StageLoader.GetData(m_CurrMapInfo.MapAssetID, presetNum, LoadSceneComplete, false, true);
            }
        }
    }

    /// <summary>
    /// 빼앗긴 점수만큼 보석을 생성해서 흩뿌림
    /// </summary>
    public void StealScore(Vector3 startPos, int point, ref List<WealthBase> list) {
        if (m_PointWealths.Count <= 0) {
            return;
        }

        int remainPoint = point;
        int count = 0;
        int jewelIndex = 0;
        int sign = 1;

        for (int index = 0 ; index < m_PointWealths.Count ; index++) {
            count = remainPoint / m_PointWealths[index].m_Point;
            remainPoint %= m_PointWealths[index].m_Point;

            for (int i = 0 ; i < count ; i++, jewelIndex++) {
                CreateStealWealth(m_PointWealths[index]._gameObject, ref sign, ref jewelIndex, ref startPos, ref list);
            }
        }
    }

    /// <summary>
    /// Clones the template at startPos and throws it along an arc to a ground point around
    /// startPos. Its collider stays off for the first half of the flight so it is not picked up at
    /// once.
    /// </summary>
    public void CreateStealWealth(GameObject obj, ref int sign, ref int jewelIndex, ref Vector3 startPos, ref List<WealthBase> list) {
        WealthBase wealth = CreateWealth(obj, startPos, false, 0);
        if (wealth == null) {
            return;
        }

        // Flips on each jewel. Only the single-game branch uses it, alternating the spread angle
        // between left and right.
        sign = sign * -1;

        float distance = 3.0f;
        float angle = 30.0f;
        float moveTime = 1.0f;

        // Single games roll with UnityEngine.Random. Other games use Utility.RandomRange with no
        // sign flip, so the spread angle is not alternated there.
        if (GolfPlayerManager.Instance.IsSingleGame()) {
            distance = UnityEngine.Random.Range(1.0f, 5.0f);
            angle = UnityEngine.Random.Range(10.0f, 45.0f) * sign;
            moveTime = UnityEngine.Random.Range(0.5f, 1.5f);
        }
        else {
            distance = Utility.RandomRange(1.0f, 5.0f);
            angle = Utility.RandomRange(10.0f, 45.0f);
            moveTime = Utility.RandomRange(0.5f, 1.5f);
        }

        // The direction is forward rotated about Y by angle times jewelIndex. For example, angle
        // 30 and index 2 give 60 degrees, so successive jewels fan out around startPos at the
        // rolled distance.
        Vector3 targetPos = Quaternion.Euler(0.0f, angle * jewelIndex, 0.0f) * Vector3.forward;
        targetPos.Normalize();
        targetPos = startPos + targetPos * distance;

        bool isBottom = false;
        RaycastHit hit;
        // Casts down from 10 units above the target to place it on the surface below, and passes
        // the bottom tag to the arc. If nothing is hit, the target keeps startPos's height.
        if (Physics.Raycast(new Vector3(targetPos.x, targetPos.y + 10.0f, targetPos.z), -Vector3.up, out hit, float.MaxValue)) {
            isBottom = hit.collider.CompareTag("bottom");
            targetPos.y = hit.point.y;
        }

        wealth.ReStart();
        wealth.SetCollider(false);
        // The collider returns after half the flight plus 0.1 s, e.g. 0.6 s for a 1.0 s flight.
        // WealthColliderOn then registers the jewel as a dynamic object.
        wealth.SetDelayCollider(true, moveTime * 0.5f + 0.1f, new Action<WealthBase>(WealthColliderOn));
        wealth.m_ShadowType = CommonDefine.ShadowTypes.Dynamic;

        ArcMissile arc = wealth._gameObject.AddComponent<ArcMissile>();
        arc.m_MoveTime = moveTime;
        arc.InitializeMoveParams(targetPos, wealth.GetColliderHeight(), null, null, new Action<GameObject>(OnCompleteArc), true, true, false, isBottom, true);

        m_StealWealth.Add(wealth);
        list.Add(wealth);
    }

    /// <summary>
    /// Once a flying steal jewel's collider is back, registers it through AddObjectBase as dynamic.
    /// It joins the move list if movable, the preset's shadow objects, and in multiplayer the
    /// server send list. Jewels no longer in m_StealWealth are ignored.
    /// </summary>
    public void WealthColliderOn(WealthBase wealth) {
        for (int index = 0 ; index < m_StealWealth.Count ; index++) {
            if (m_StealWealth[index] != null && m_StealWealth[index] == wealth) {
                AddObjectBase(m_StealWealth[index], true);
                break;
            }
        }
    }

    /// <summary>
    /// Called when an arc lands: the jewel's shadow switches from dynamic to fixed, and it stops
    /// being tracked as flying.
    /// </summary>
    public void OnCompleteArc(GameObject go) {
        for (int index = 0 ; index < m_StealWealth.Count ; index++) {
            if (m_StealWealth[index]._gameObject == go) {
                m_StealWealth[index].m_ShadowType = CommonDefine.ShadowTypes.Fix;
                m_StealWealth[index].SetShadow();
                m_StealWealth.RemoveAt(index);
                break;
            }
        }
    }

    /// <summary>
    /// Falls back to 10 when no round is loaded.
    /// </summary>
    public int GetMaxRound() {
        if (m_CurrRound == null)
            return 10;

        return m_CurrRound.GetMaxRound();
    }

    /// <summary>
    /// Starts the round music and obstacle 3D sounds, then switches BGM on or off according to the
    /// player's round BGM sound setting.
    /// </summary>
    public void PlayRoundBGM() {
        if (m_CurrRound != null) {
            m_CurrRound.PlayRoundBGM();
        }

        for (int index = 0 ; index < m_List3DSoundObstacles.Count ; index++) {
            if (m_List3DSoundObstacles[index] == null)
                continue;

            m_List3DSoundObstacles[index].Play3DBGM();
        }

        bool isPlay = CommonDefine.IsAudioPlayable(CommonDefine.ePlayerPrefType.SoundBGMRounding);
        AudioManager.Instance.BGMOnOff(isPlay);
    }

    /// <summary>
    /// 홀컵 흔들리는 이펙트 세팅
    /// </summary>
    /// <param name="dir">바람 이동 방향 - 흔들리는 방향은 반대방향</param>
    public void SetWindDirHoleFlag(Vector3 dir) {
        // Hole Flag Setting
        if (m_Hole != null) {
            // Keeps the hole's x and z rotation and replaces only the yaw with the angle from
            // Vector3.right to the reversed wind direction.
            Vector3 rotVec = m_Hole.localEulerAngles;
            rotVec.y = Utility.CalculateAngle(Vector3.right, -dir);
            m_Hole.localEulerAngles = rotVec;
        }
    }

    /// <summary>
    /// 라운드에 있는 아이템 박스를 모두 보이게
    /// </summary>
    public void ShowItemBox() {
        if (m_CurrRound != null) {
            m_CurrRound.ShowItemBox();
        }
    }

    #region GetFuntion
    /// <summary>
    /// 라운드 내에 아이템 박스가 생성되는 부모 오브젝트
    /// </summary>
    /// <returns></returns>
    public Transform GetItemBoxParent() {
        return (m_CurrRound != null ? m_CurrRound.GetItemBoxParent() : null) as Transform;
    }

    /// <summary>
    /// 라운드 내에 표시된 시작 점을 가져오는 함수
    /// </summary>
    /// <returns>실제 좌표값</returns>
    public Vector3 GetStartPoint(bool isFirst) {
        if (m_CurrRound == null)
            return Vector3.zero;
        return m_CurrRound.GetStartPoint(isFirst);
    }

    /// <summary>
    /// 전체 라운드를 탑 뷰로 탑포즈 가져오기
    /// </summary>
    public Transform GetTopViewPos() {
        if (m_CurrRound == null)
            return null;
        return m_CurrRound.m_CamerTopPos;
    }

    public Vector3 GetHoleCupPosition() { return m_HoleCupPos; }

    public Vector3 GetHoleCheckPosition() { return m_HoleCheckPos; }

    /// <summary>
    /// 라운드 내에 표시된 홀인 체크 트리거를 가져오는 함수
    /// </summary>
    /// <returns>Transform</returns>
    public Transform GetHoleCheck() {
        if (m_CurrRound == null) {
            return null;
        }
        return m_CurrRound.m_HoleCheck;
    }

    /// <summary>
    /// 라운드 내에 표시된 줌인 최소값 가져오는 함수
    /// </summary>
    /// <returns>Zoom Min</returns>
    public float GetZoomInMax() {
        // With no round loaded, the zoom-in getter returns 60, zoom-out returns 80 and wind max
        // returns 3.
        if (m_CurrRound == null) return 60.0f;

        return m_CurrRound.m_ZoominMax;
    }

    /// <summary>
    /// 라운드 내에 표시된 줌아웃 최대값 가져오는 함수
    /// </summary>
    /// <returns>Zoom Max</returns>
    public float GetZoomOutMax() {
        if (m_CurrRound == null) return 80.0f;

        return m_CurrRound.m_ZoomOutMax;
    }

    public RoundBase GetCurrRound() {
        return m_CurrRound; 
    }

    public ReferenceTable.CRefStageMap GetCurrMapInfo() {
        return m_CurrMapInfo;
    }

    public string GetCurrMapIntroIcon() {
        if (m_CurrMapInfo == null) {
            return string.Empty;
        }
        return m_CurrMapInfo.IntroIconID;
    }
    /// <summary>
    /// 라운드에서 지정한 n홀컵 체크 방식 가져오기
    /// </summary>
    public CommonDefine.HolePositionTypes GetHolePosType() {
        if(m_CurrRound == null) {
            return CommonDefine.HolePositionTypes.Flatland;
        }
        // Converts the round's hole position type to CommonDefine.HolePositionTypes through its
        // integer value; with no round it returns Flatland.
        return (CommonDefine.HolePositionTypes)(int)m_CurrRound.m_HolePosType;
    }

    /// <summary>
    /// 현재 라운드의 최대 풍속
    /// </summary>
    /// <returns></returns>
    public float GetWindMax() {
        if (m_CurrRound == null) return 3.0f;
        return m_CurrRound.m_WindPowerMax;
    }

    /// <summary>
    /// 라운드 내에 하단 보석이 위치하는 부모 오브젝트를 리턴하는 함수
    /// </summary>
    /// <returns></returns>
    public Transform GetWealthParent() {
        return (m_CurrRound != null ? m_CurrRound.GetWealthParent() : null) as Transform;
    }

    /// <summary>
    /// 라운드 내에 하단 장애물이 위치하는 부모 오브젝트를 리턴하는 함수
    /// </summary>
    /// <returns></returns>
    public Transform GetObstracleParent() {
        return (m_CurrRound != null ? m_CurrRound.GetObstracleParent() : null) as Transform;
    }
    #endregion

    #region AddObjectBase
    /// <summary>
    /// Loads the box, puts it under the round's item box parent and gives it an ID. Without an ID,
    /// it takes the next counter value and is registered as dynamic, so a multiplayer game reports
    /// it to the server. With a server ID, the counter moves past it (counter 200 and ID 205 leave
    /// the counter at 206), and the box is registered as non-dynamic.
    /// </summary>
    public void SetItemBoxParent(ItemBox box, int id = 0) {
        if (box == null) {
            return;
        }

        box.ResourceLoad();

        box._transform.parent = GetItemBoxParent();
        if (id <= 0) {
            box.m_ID = m_DynamicItemBoxID++;
            AddObjectBase(box, true);
        }
        else {
            box.m_ID = id;
            if (id >= m_DynamicItemBoxID) {
                m_DynamicItemBoxID = id + 1;
            }
            AddObjectBase(box, false);
        }
    }

    /// <summary>
    /// Follows the same ID rules as SetItemBoxParent using the obstacle counter. Obstacles of the
    /// MoveObstacle kind also get a fixed shadow.
    /// </summary>
    public void SetObstacleParent(ObstacleBase obstacle, int id = 0) {
        if (obstacle == null) {
            return;
        }

        obstacle.ResourceLoad();

        obstacle._transform.parent = GetObstracleParent();

        if (obstacle.m_MoveType == CommonDefine.ObjectTypes.MoveObstacle) {
            obstacle.m_ShadowType = CommonDefine.ShadowTypes.Fix;
        }
        if (id <= 0) {
            obstacle.m_ID = m_DynamicObstcaleLastID++;
            AddObjectBase(obstacle, true);
        }
        else {
            obstacle.m_ID = id;
            if (id >= m_DynamicObstcaleLastID) {
                m_DynamicObstcaleLastID = id+1;
            }
            AddObjectBase(obstacle, false);
        }
    }

    /// <summary>
    /// Follows the same ID rules as the other parents, but a wealth without an ID is not registered
    /// here. Steal jewels are registered later by WealthColliderOn.
    /// </summary>
    public void SetWealthParent(WealthBase wealth, int id=0) {
        if (wealth == null) {
            return;
        }

        wealth.ResourceLoad();

        wealth._transform.parent = GetWealthParent();
        if (id <= 0) {
            wealth.m_ID = m_DynamicWealthLastID++;
        }
        else {
            wealth.m_ID = id;
            if (id >= m_DynamicWealthLastID) {
                m_DynamicWealthLastID = id + 1;
            }
            AddObjectBase(wealth, false);
        }
    }
    #endregion

    /// <summary>
    /// Stops this component's coroutines first, so a pending LoadSceneCoroutine cannot finish into
    /// the cleared state. UnLoadScene only requests the unload, which LateUpdate completes. The
    /// round object itself is destroyed immediately.
    /// </summary>
    public void UnLoadRound() {
        StopAllCoroutines();

        UnLoadScene();
        m_LoadComplete = false;
        m_LoadPresetComplete = false;

        m_JewelMinPoint = 9999999;

        m_StealWealth.Clear();
        m_PointWealths.Clear();

        for (int index = 0 ; index < m_ListServerWealths.Count ; index++) {
            m_ListServerWealths[index].Clear();
        }
        m_ListServerWealths.Clear();

        m_ListDynamicServerSendObject.Clear();
        m_ListServerObstacles.Clear();
        m_ListServerItemBoxs.Clear();
        m_MoveBombs.Clear();

        m_ListMoveObject.Clear();
        m_ListPullObject.Clear();
        m_ListPushObject.Clear();
        m_AniTime = 0.0f;
        m_AnimationState = null;

        if (_animation != null && _animation.clip != null) {
            _animation.Stop();
        }

        m_ListAniControllObstacles.Clear();
        m_List3DSoundObstacles.Clear();

        if (m_CurrRound != null) {
            DestroyImmediate(m_CurrRound._gameObject);
        }

        m_HoleCupPos = Vector3.zero;
        m_HoleCheckPos = Vector3.zero;

        m_Hole = null;
        m_CurrRound = null;
        m_RoundChutes = null;
        m_RoundBridge = null;
        m_RotateGround = null;

        m_DynamicWealthLastID = 5000;
        m_DynamicObstcaleLastID = 15000;
        m_DynamicItemBoxID = 200;

        // Shadows are destroyed here and recreated by SetRoundPreset for the next round.
        ResourceManager.DestroyShadow();

        AIManager.Instance.Clear();
    }

    /// <summary>
    /// Ends a game but keeps the round loaded. It empties the tracking lists and the animation
    /// time, leaves the scene, ID counters and animation state in place, and lets each bridge and
    /// the round run their own EndGame.
    /// </summary>
    public void EndGame() {
        m_StealWealth.Clear();
        m_PointWealths.Clear();

        for (int index = 0 ; index < m_ListServerWealths.Count ; index++) {
            m_ListServerWealths[index].Clear();
        }
        m_ListServerWealths.Clear();

        m_ListDynamicServerSendObject.Clear();
        m_ListServerObstacles.Clear();
        m_ListServerItemBoxs.Clear();
        m_MoveBombs.Clear();

        m_ListMoveObject.Clear();
        m_ListPullObject.Clear();
        m_ListPushObject.Clear();

        m_AniTime = 0.0f;
        m_ListAniControllObstacles.Clear();
        m_List3DSoundObstacles.Clear();

        if (m_RoundBridge != null) {
            for (int index = 0, max = m_RoundBridge.Length ; index < max ; index++) {
                if (m_RoundBridge[index] != null) {
                    m_RoundBridge[index].EndGame();
                }
            }
        }

        if (m_CurrRound != null) {
            m_CurrRound.EndGame();
        }
    }

    /// <summary>
    /// The deepest reset: forgets the selected map, round IDs and AI flag, clears the stage loader,
    /// unloads the round, then frees in-game assets through AssetManager.
    /// </summary>
    public void Clear() {
        m_CurrMapInfo = null;
        m_CurrRoundID = 0;
        m_SelectRoundID = 0;
        m_IsAIPlay = false;

        m_StageLoader.Clear();

        UnLoadRound();

        AssetManager.Instance.ClearIngameAssets();
    }

    /// <summary>
    /// Requires a loaded round, since m_CurrRound is used without a null check.
    /// </summary>
    public int GetCurrRoundPar() {
        return m_CurrRound.GetParCount();
    }

    /// <summary>
    /// 라운드 타임 어택 시작
    /// </summary>
    public void StartRoundAnimation() {
        if (_animation != null && _animation.clip != null && m_ListAniControllObstacles.Count > 0) {
            m_AniTime = 0.0f;
            m_AnimationState = _animation[_animation.clip.name];
            _animation.Stop();
            m_AnimationState.time = 0.0f;
            _animation.Play();

            SetAnimationPlayTime(m_AniTime, true);
        }
    }

    /// <summary>
    /// 라운드 프리셋 생성
    /// </summary>
    public void CreateRoundPreset(int _PresetID, bool tutorial = false) {
        m_LoadPresetComplete = false;
        UnityEngine.Object original = null;
        if (tutorial == false) {
             original = ResourceManager.Load(string.Format("RoundPreset2/{0}Preset/{1}Preset{2}",
                                                            m_CurrMapInfo.MapAssetID, 
                                                            m_CurrMapInfo.MapAssetID,
                                                            m_RoundPrestIndex), true);
        }
        else {
            original = ResourceManager.Load(string.Format("RoundPreset/{0}Preset/{1}Preset{2}",
                                                           m_CurrMapInfo.MapAssetID,
                                                           m_CurrMapInfo.MapAssetID,
                                                           m_RoundPrestIndex), true);
        }
        if (original != null) {
            // The instance is handed to the round, then SetRoundPreset registers the round's
            // objects against it.
            GameObject obj = Instantiate(original) as GameObject;
            m_CurrRound.SetRoundPreset(obj.GetComponent<RoundPresetBase>());
            SetRoundPreset();
        }

        m_LoadPresetComplete = true;
        SetTableData();
    }

    /// <summary>
    /// Single games turn AI on through IsAIPlay, which a test map overrides. SetRound and
    /// SetRoundChutes receive whether the game is multiplayer, then shadows are created and the
    /// round animation started. SetRound must run before StartRoundAnimation because it fills the
    /// anim-controlled obstacle list the animation checks.
    /// </summary>
    public void SetRoundPreset() {
        if (GolfPlayerManager.Instance.IsSingleGame()) {
            IsAIPlay = true;
        }

        SetRound(GolfPlayerManager.Instance.IsMultiGame());
        SetRoundChutes(GolfPlayerManager.Instance.IsMultiGame());

        ResourceManager.CreateShadow();

        StartRoundAnimation();
    }

    /// <summary>
    /// Runs only while some pull or push entry exists. Pull takes priority: when any pull entry
    /// exists, push entries are not evaluated that frame. Null or inactive objects are skipped, and
    /// each object's position is read once per frame.
    /// </summary>
    private void UpdateObjectbase() {
        // 보석, 폭탄, 슈트 등 움직이는 자식들을 돌면서
        // 서로의 위치에 따라 끌어당기거나 밀어낸다
        int pullCount = m_ListPullObject.Count;
        int pushCount = m_ListPushObject.Count;
        if (pullCount > 0 || pushCount > 0) {
            int movecount = m_ListMoveObject.Count;
            float time = TimeHelper.updateDeltaTime;
            Vector3 obj_pos = Vector3.zero;

            for (int index = 0 ; index < movecount ; index++) {
                if (m_ListMoveObject[index] == null || !m_ListMoveObject[index]._activeSelf)
                    continue;

                obj_pos = m_ListMoveObject[index]._position;

                if (pullCount > 0) {
                    PullObjectUpdate(pullCount, time, obj_pos, m_ListMoveObject[index]);
                }
                else if (pushCount > 0) {
                    PushObjectUpdate(pushCount, time, obj_pos, m_ListMoveObject[index]);
                }
            }
        }
    }

    // 오브젝트 끌어당김
    private void PullObjectUpdate(int pullCount, float time, Vector3 obj_pos, ObjectBase objbase) {
        Vector3 pull_pos = Vector3.zero;
        float speed = 0.0f;

        for (int index = 0 ; index < pullCount ; index++) {
            if (m_ListPullObject[index] == null || m_ListPullObject[index].m_Target == null) {
                continue;
            }

            // Entries typed All match every object; otherwise the object's m_MoveType must equal
            // the entry's.
            if (m_ListPullObject[index].m_MoveType != CommonDefine.ObjectTypes.All && objbase.m_MoveType != m_ListPullObject[index].m_MoveType) {
                continue;
            }

            pull_pos = m_ListPullObject[index].m_Target._position;

            if (objbase.m_ChaseTarget == null) {
                // _activeSelf를 이용하여 활성화 비활성화를 체크했지만 옵젝은 Texture 튕김을 막기 위해 50m로 보냄
                if (m_ListPullObject[index].m_Target._activeSelf == false)
                    continue;
                if (Vector3.Distance(pull_pos, obj_pos) > m_ListPullObject[index].m_TargetDistance) {
                    continue;
                }
                else {
                    objbase.m_ChaseTarget = m_ListPullObject[index].m_Target._transform;
                }
            }
            
            if (objbase.m_ChaseTarget == m_ListPullObject[index].m_Target._transform) {
                // Releasing the target lets the object latch onto another ball in a later frame.
                if (m_ListPullObject[index].m_Target._activeSelf == false) {
                    objbase.m_ChaseTarget = null;
                }
                else {
                    if (m_ListPullObject[index].m_Target._rigidbody != null) {
                        speed = m_ListPullObject[index].m_Target._rigidbody.velocity.magnitude;
                        if (speed > m_WealthMaxSpeed) {
                            speed = m_WealthMaxSpeed;
                        }
                    }

                    if (speed > m_WealthSpeed) {
                        objbase._position = Vector3.Lerp(obj_pos, pull_pos, time * speed);
                    }
                    else {
                        objbase._position = Vector3.Lerp(obj_pos, pull_pos, time * m_WealthSpeed);
                    }
                    // Stops after moving, so only one pull acts on the object per frame.
                    break;
                }
            }
        }
    }

    // 오브젝트 밀어냄
    private void PushObjectUpdate(int pushCount, float time, Vector3 obj_pos, ObjectBase objbase) {
        float speed = 0.0f;
        Vector3 ball_pos = Vector3.zero;
        Vector3 dir = Vector3.zero;
        Vector3 move_pos = Vector3.zero;
        Vector3 ray_pos = Vector3.zero;
        float height = 0.0f;

        for (int index = 0 ; index < pushCount ; index++) {
            if (m_ListPushObject[index] == null || m_ListPushObject[index].m_Target == null) {
                continue;
            }

            if (m_ListPushObject[index].m_MoveType != CommonDefine.ObjectTypes.All && objbase.m_MoveType != m_ListPushObject[index].m_MoveType) {
                continue;
            }

            ball_pos = m_ListPushObject[index].m_Target._position;
            dir = obj_pos - ball_pos;
            dir.Normalize();

            move_pos = obj_pos + (dir * 0.1f);

            ray_pos = move_pos;
            RaycastHit hit;
            if (Physics.Raycast(ray_pos, -Vector3.up, out hit, 10.0f)) {
                height = hit.point.y;
            }
            else {
                height = obj_pos.y;
            }
            ray_pos = new Vector3(ray_pos.x, height, ray_pos.z);

            if (objbase.m_ChaseTarget == null) {
                // _activeSelf를 이용하여 활성화 비활성화를 체크했지만 옵젝은 Texture 튕김을 막기 위해 50m로 보냄
                if (m_ListPushObject[index].m_Target._activeSelf == false)
                    continue;
                if (Vector3.Distance(ball_pos, obj_pos) > m_ListPushObject[index].m_TargetDistance) {
                    continue;
                }
                else {
                    objbase.m_ChaseTarget = m_ListPushObject[index].m_Target._transform;
                }
            }

            if (objbase.m_ChaseTarget == m_ListPushObject[index].m_Target._transform) {
                if (m_ListPushObject[index].m_Target._activeSelf == false) {
                    objbase.m_ChaseTarget = null;
                }
                else {
                    if (m_ListPushObject[index].m_Target._rigidbody != null) {
                        speed = m_ListPushObject[index].m_Target._rigidbody.velocity.magnitude;
                        // A ball whose rigidbody is at rest does not push, so objects drift only
                        // while the ball rolls.
                        if (speed == 0.0f) {
                            continue;
                        }
                        else {
                            if (speed > m_WealthMaxSpeed) {
                                speed = m_WealthMaxSpeed;
                            }
                        }
                    }

                    if (speed > m_WealthSpeed) {
                        ray_pos = move_pos;
                        objbase._position = Vector3.Lerp(obj_pos, ray_pos, time * speed);
                    }
                    else {
                        ray_pos = move_pos;
                        objbase._position = Vector3.Lerp(obj_pos, ray_pos, time * m_WealthSpeed);
                    }
                }
            }
        }
    }

    #region Chutes
    private void SetRoundChutes(bool network) {
        if (m_RoundChutes != null) {
            for (int index = 0 ; index < m_RoundChutes.Length ; index++) {
                if (m_RoundChutes[index] == null)
                    continue;

                m_RoundChutes[index].SetRoundChutes(network);
            }
        }
    }
    #endregion

    #region RoundBridge
    private void SetRoundBridgeAnimation(float anitime) {
        if (m_RoundBridge != null) {
            for (int index = 0 ; index < m_RoundBridge.Length ; index++) {
                if (m_RoundBridge[index] == null)
                    continue;

                m_RoundBridge[index].SetAnimationPlayTime(anitime);
            }
        }
    }
    #endregion

    #region Round Rotate Ground
    private void NextRotateGround(int curr_turn) {
        if (m_RotateGround != null) {
            for (int index = 0 ; index < m_RotateGround.Length ; index++) {
                if (m_RotateGround[index] == null)
                    continue;

                m_RotateGround[index].NextRotateGround(curr_turn);
            }
        }
    }
    #endregion

    #region LoadScene
    /// <summary>
    /// Only flags the request. The unload itself happens in UpdateUnloadWait from LateUpdate, once
    /// any added scene has loaded.
    /// </summary>
    private void UnLoadScene() {
        m_isUnloadSceneStart = true;
    }

    /// <summary>
    /// Records the scene being added by name and clears any old unload handle and request, so
    /// IsUnloadScene reads true for the new load.
    /// </summary>
    public void LoadScene(string name) {
        m_isUnloadSceneStart = false;
        m_UnloadScene = null;

        m_AddScene = SceneManager.GetSceneByName(name);
        m_isAddScene = true;
    }

    /// <summary>
    /// Builds a two-player tutorial match. It registers the local player and a scripted opponent
    /// whose PID is the local PID plus one, and shows the versus popup on Step3. It then picks the
    /// tutorial map and preset from config and step, loads the map as a tutorial round, and waits
    /// for completion before setting max round, input, camera and AI.
    /// </summary>
    public IEnumerator CreateTutorialRoundCoroutine() {
        GolfBallController.Instance.Clear();
        GolfPlayerManager.Instance.InitGameInfo();

        //튜토리얼 스텝
        CommonDefine.TutorialStepTypes tutorialstep = MiniGolfAccountManager.Instance.TutorialStep;
        //첫번째 유저
        bool isFirst = ((int)tutorialstep <= (int)CommonDefine.TutorialStepTypes.Step3) ? true : false;
        // The local player starts first for steps up to Step3, and the second registration takes
        // the opposite start order.
        GolfPlayerManager.Instance.RegisterPlayer(MiniGolfAccountManager.Instance.PID, EquipManager.Instance.GetEquipBallID()
                                                  , MiniGolfAccountManager.Instance.Name, isFirst, MiniGolfAccountManager.Instance.PlayerProfileInfo.i32Trophy
                                                  , MiniGolfAccountManager.Instance.FacebookID, MiniGolfAccountManager.Instance.CountryCode
                                                  , false);

        //두번째 유저
        long pid = MiniGolfAccountManager.Instance.PID + 1;
        GolfPlayerManager.Instance.RegisterPlayer(pid, DataManager.Instance.GetCommonConfig<int>("Tutorial_Ball_ID"),
                                                  "Liam", !isFirst, 10, "UI/Textures/DefaultProfileTutorial", string.Empty, true);

        // 튜토리얼 vs화면 보여주기
        if (tutorialstep == CommonDefine.TutorialStepTypes.Step3) {
            PanelVsMatching ui = PrefabManager.Instance.panelVsMatching;
            UIPopupPanelManager.PlayPopup(ui, false);
            // Waits frame by frame until the popup reports the game start, then closes it at once.
            while (ui.isGameStart == false) {
                yield return null;
            }
            ui.OutNow();
        }

        //라운드
        int stageNum = 33;
        // Step1 uses the first tutorial map from config and every later step uses the second; both
        // branches replace the initial stage number.
        if (tutorialstep == CommonDefine.TutorialStepTypes.Step1) {
            stageNum = DataManager.Instance.GetCommonConfig<int>("Tutorial_Map_1");
        }
        else {
            stageNum = DataManager.Instance.GetCommonConfig<int>("Tutorial_Map_2");
        }
        RoundManager.Instance.SelectRoundID = 1;

        UIPopupPanelManager.Instance.ShowLoadingTip();
        GolfPlayerManager.Instance.SetStageType(CommonDefine.StageTypes.Single);
        // Uses preset 1 for Step1 and Step2, and preset 2 from Step3 on.
        int preset = ((int)tutorialstep <= (int)CommonDefine.TutorialStepTypes.Step2) ? 1 : 2;
        SetRoundInfo(stageNum, preset);
        CreateRound(stageNum, preset, true);

        // IsLoadComplete turns true at the end of LoadSceneCoroutine, after the preset is created.
        while (IsLoadComplete == false) {
            yield return null;
        }

        GolfPlayerManager.Instance.MaxRound = RoundManager.Instance.GetMaxRound();

        InputManager.Instance.SetActive(true);
        GolfFollowCamera.Instance.InitFollowCamera(RoundManager.Instance.GetCurrRound());
        AIManager.Instance.SetAITable(DataManager.Instance.GetCommonConfig<int>("AIDefaultID"));

        UIPopupPanelManager.Instance.HideLoadingTip(true);
    }


    /// <summary>
    /// Moves every UIDrawCall object, from both the active and inactive lists, into the named
    /// scene. It records whether they now sit in the round scene, which decides whether
    /// UpdateUnloadWait moves them back before unloading.
    /// </summary>
    public void UpdateUIDrawcallObjs(string target_scene, bool isUpdateDrawCall) {
        Scene target = SceneManager.GetSceneByName(target_scene);

        IEnumerator<UIDrawCall> iter_draw_active = UIDrawCall.activeList.GetEnumerator(); 
        while (iter_draw_active.MoveNext()) {
            if (iter_draw_active.Current == null)
                continue;

            SceneManager.MoveGameObjectToScene(iter_draw_active.Current.gameObject, target);
        }

        iter_draw_active = UIDrawCall.inactiveList.GetEnumerator(); 
        while (iter_draw_active.MoveNext()) {
            if (iter_draw_active.Current == null)
                continue;

            SceneManager.MoveGameObjectToScene(iter_draw_active.Current.gameObject, target);
        }

        m_isUpdateUIDrawCall = isUpdateDrawCall;
    }

    /// <summary>
    /// Waits for any pending unload, loads the round scene additively, and waits until Unity
    /// reports it loaded. It then makes that scene active, moves UI draw calls into it, takes the
    /// first root object with a RoundBase as the round, and creates its preset before reporting
    /// completion.
    /// </summary>
    private IEnumerator LoadSceneCoroutine(string name, int presetNum, bool tutorial) {
        while (IsUnloadScene == false) {
            yield return null;
        }

        // Additive - MiniGolf Round
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
        LoadScene(name);

        while (m_AddScene.isLoaded == false) {
            yield return null;
        }

        // Instantiate places new objects in the active scene, so the preset created below lands in
        // the round scene and is unloaded with it.
        SceneManager.SetActiveScene(m_AddScene);

        UpdateUIDrawcallObjs(m_AddScene.name, true);

        GameObject[] objects = m_AddScene.GetRootGameObjects();
        for (int index = 0 ; index < objects.Length ; index++) {
            m_CurrRound = objects[index].GetComponent<RoundBase>();
            if (m_CurrRound != null) {
                break;
            }
        }

        CreateRoundPreset(presetNum, tutorial);
        m_LoadComplete = true;
    }
    #endregion

    /// <summary>
    /// Rebuilds all tracking lists from the round hierarchy and does nothing when there is no
    /// round. The network flag decides whether jewels, listed obstacles and item boxes are also
    /// entered into the server lists.
    /// </summary>
    private void SetRound(bool network) {
        if (m_CurrRound != null) {
            m_JewelMinPoint = 999999;
            m_MoveBombs.Clear();
            m_PointWealths.Clear();

            for (int index = 0 ; index < m_ListServerWealths.Count ; index++) {
                m_ListServerWealths[index].Clear();
            }
            m_ListServerWealths.Clear();

            m_ListMoveObject.Clear();
            m_ListServerObstacles.Clear();
            m_ListServerItemBoxs.Clear();
            m_ListDynamicServerSendObject.Clear();
            m_ListAniControllObstacles.Clear();
            m_List3DSoundObstacles.Clear();

            // One server jewel list per group must exist before AddServerWealth indexes into them.
            for (int index = 0, max = m_CurrRound.GetGroupCount() ; index < max ; index++) {
                m_ListServerWealths.Add(new List<WealthBase>());
            }

            #region Jewel Set
            Transform parentTm = m_CurrRound.GetWealthParent();
            if (parentTm != null) {
                WealthBase[] wealthbases = parentTm.GetComponentsInChildren<WealthBase>();

                if (wealthbases != null && wealthbases.Length > 0) {
                    for (int index = 0 ; index < wealthbases.Length ; index++) {
                        if (wealthbases[index] == null) {
                            continue;
                        }
                        wealthbases[index].ResourceLoad();

                        if (network) {
                            AddServerWealth(wealthbases[index]);
                        }

                        // Scene jewels register as non-dynamic: they join the move list if movable
                        // but are not reported to the server as created.
                        AddObjectBase(wealthbases[index], false);
                    }
                }

                /// Steal Score(interactive point)
                wealthbases = m_CurrRound.m_StealJewel;
                if (wealthbases != null) {
                    for (int index = 0 ; index < wealthbases.Length ; index++) {
                        if (wealthbases[index] != null) {
                            // Collects the steal jewel templates and tracks the smallest m_Point
                            // while doing so.
                            m_PointWealths.Add(wealthbases[index]);
                            if (m_JewelMinPoint > wealthbases[index].m_Point) {
                                m_JewelMinPoint = wealthbases[index].m_Point;
                            }
                        }
                    }

                    // Sorts in descending order for StealScore's greedy split, e.g. points 1, 10,
                    // 5 become 10, 5, 1.
                    m_PointWealths.Sort((WealthBase w1, WealthBase w2) => {
                        if (w1.m_Point > w2.m_Point) {
                            return -1;
                        }
                        else if (w1.m_Point < w2.m_Point) {
                            return 1;
                        }
                        return 0;
                    });
                }
            }
            #endregion

            #region Obstacle Setting
            parentTm = m_CurrRound.GetObstracleParent();
            if (parentTm != null) {
                ObstacleBase[] bases = parentTm.GetComponentsInChildren<ObstacleBase>();

                if (bases != null && bases.Length > 0) {
                    for (int index = 0 ; index < bases.Length ; index++) {
                        switch (bases[index].m_ObstacleType) {
                            case CommonDefine.ObstacleTypes.MoveBomb:
                                // Every MoveBomb-typed obstacle goes to m_MoveBombs. The as cast
                                // yields null if the component is not a MoveBomb, and the bomb
                                // loops skip null entries.
                                m_MoveBombs.Add(bases[index] as MoveBomb);
                                break;
                            case CommonDefine.ObstacleTypes.GlassWall:
                            case CommonDefine.ObstacleTypes.QuickSand:
                            case CommonDefine.ObstacleTypes.BigStone:
                            case CommonDefine.ObstacleTypes.Catapult:
                            case CommonDefine.ObstacleTypes.Cannon:
                            case CommonDefine.ObstacleTypes.ArcPosMove:
                            case CommonDefine.ObstacleTypes.Tornado:
                            case CommonDefine.ObstacleTypes.CandyBigStone:
                            case CommonDefine.ObstacleTypes.Dynamite:
                            case CommonDefine.ObstacleTypes.Banana:
                                // Only these kinds become server-synced obstacles, and only in a
                                // network game. All kinds are still registered below for movement,
                                // animation and sound.
                                if (network) {
                                    m_ListServerObstacles.Add(bases[index]);
                                }
                                break;
                        }

                        bases[index].ResourceLoad();
                        AddObjectBase(bases[index], false);

                        if (bases[index].m_IsAniControl) {
                            m_ListAniControllObstacles.Add(bases[index]);
                        }

                        if (bases[index].Is3DSound) {
                            m_List3DSoundObstacles.Add(bases[index]);
                        }
                    }
                }
            }
            #endregion

            #region ItemBox Setting
            parentTm = m_CurrRound.GetItemBoxParent();
            if (parentTm != null) {
                ItemBox[] boxes = parentTm.GetComponentsInChildren<ItemBox>();

                // Item boxes are tracked only in network games; in single games the list stays
                // empty.
                if (boxes != null && boxes.Length > 0 && network) {
                    for (int index = 0 ; index < boxes.Length ; index++) {
                        m_ListServerItemBoxs.Add(boxes[index]);
                    }
                }
            }

            m_CurrRound.HideItemBox();
            #endregion

            BGCamera.Instance.SetBackGround();


            // Hands the AI every AIObject and AIAvoid component found anywhere in the round
            // hierarchy.
            AIManager.Instance.Initialize( m_CurrRound.GetComponentsInChildren<AIObject>() , m_CurrRound.GetComponentsInChildren<AIAvoid>());

            if (m_CurrRound.m_HoleCheck != null) {
                m_HoleCheckPos = m_CurrRound.m_HoleCheck.position;
            }

            // 홀 컵 흔들거림 체크를 위해 세팅
            m_Hole = m_CurrRound.m_HoleCup;
            if (m_Hole != null) {
                m_HoleCupPos = m_Hole.position;
            }

            #region Chutes
            m_RoundChutes = m_CurrRound.GetComponentsInChildren<RoundChutes>();
            m_RotateGround = m_CurrRound.GetComponentsInChildren<RotateGround>();
            #endregion

            #region RoundBridge
            // Each bridge is initialized here, and SetAnimationPlayTime later drives it with the
            // round animation time.
            m_RoundBridge = m_CurrRound.GetComponentsInChildren<RoundBridge>();
            if (m_RoundBridge != null) {
                for (int index = 0 ; index < m_RoundBridge.Length ; index++) {
                    if (m_RoundBridge[index] == null)
                        continue;

                    m_RoundBridge[index].Initialize();
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Files a jewel by m_GroupID. An ID beyond the group count falls back to group 0, so with 3
    /// groups, group 5 lands in list 0. This needs at least one group list, which SetRound creates
    /// from GetGroupCount.
    /// </summary>
    private void AddServerWealth(WealthBase wealth) {
        if (wealth == null) {
            return;
        }

        if (wealth.m_GroupID >= m_ListServerWealths.Count) {
            m_ListServerWealths[0].Add(wealth);
        }
        else {
            m_ListServerWealths[wealth.m_GroupID].Add(wealth);
        }
    }

    /// <summary>
    /// Movable objects join m_ListMoveObject for pull and push. Dynamic objects with a shadow are
    /// added to the round preset. In multiplayer they are also queued in
    /// m_ListDynamicServerSendObject until GetServerSendInfo reports them.
    /// </summary>
    private void AddObjectBase(ObjectBase obj, bool isDynamic) {
        // 끌어당기거나 밀어내야 할 준비
        if (obj.IsNotMove() == false) {
            m_ListMoveObject.Add(obj);
        }

        if (isDynamic) {
            if (obj.m_ShadowType != CommonDefine.ShadowTypes.None && m_CurrRound.m_Preset != null) {
                m_CurrRound.m_Preset.AddObject(obj);
            }
            if (GolfPlayerManager.Instance.IsMultiGame()) {
                // 서버에서 동적으로 생성하는 오브젝트(죽을때에 서버에 보내줘야할 오브젝트)
                m_ListDynamicServerSendObject.Add(obj);
            }
        }
    }

    /// <summary>
    /// Copies map table values into the round when both exist. Camera rotation and distance are
    /// stored as hundredths, so 4550 becomes 45.5.
    /// </summary>
    public void SetTableData() {
        if (m_CurrMapInfo != null && m_CurrRound != null) {
            m_CurrRound.m_WindPowerMax = m_CurrMapInfo.WindMaxPower;
            m_CurrRound.m_ZoominMax = m_CurrMapInfo.ZoomInMax;
            m_CurrRound.m_ZoomOutMax = m_CurrMapInfo.ZoomOutMax;
            m_CurrRound.m_StartZoom = m_CurrMapInfo.StartZoom;
            m_CurrRound.m_StrokeCount = m_CurrMapInfo.ParStrokeCnt;
            m_CurrRound.m_MaxStroke = m_CurrMapInfo.MaxStrokeCnt;
            m_CurrRound.m_CameraRotX = (float)m_CurrMapInfo.CameraRotX / 100.0f;
            m_CurrRound.m_CameraDistance = (float)m_CurrMapInfo.CameraDistance / 100.0f;
            m_CurrRound.m_WindType = (CommonDefine.WindTypes)m_CurrMapInfo.WindType;
        }
    }

    private WealthBase CreateWealth(CommonDefine.WealthSizeTypes sizetype, Vector3 pos, bool serverinfosave = false, int id = 0) {
        GameObject obj = null;

        // The prefab is taken from the round's steal jewel templates with the matching size. If there
        // is none, obj stays null and CreateWealth returns null without creating anything.
        for (int index = 0 ; index < m_PointWealths.Count ; index++) {
            if (m_PointWealths[index] != null && m_PointWealths[index].m_WealthSizeType == sizetype) {
                obj = m_PointWealths[index]._gameObject;
                break;
            }
        }

        return CreateWealth(obj, pos, serverinfosave, id);
    }

    /// <summary>
    /// Create Wealth
    /// </summary>
    /// <param name="obj">Wealth prefab</param>
    /// <param name="pos"></param>
    /// <param name="serverinfosave">send to server</param>
    /// <param name="id">round id number(created by server)</param>
    private WealthBase CreateWealth(GameObject obj, Vector3 pos, bool serverinfosave = false, int id = 0) {
        // Clones the prefab at pos; a clone without a WealthBase is destroyed and null returned.
        // SetWealthParent assigns or adopts the ID. With serverinfosave set in a multiplayer game,
        // the jewel also joins its server group list.
        if (obj == null) {
            return null;
        }

        GameObject clone = Instantiate<GameObject>(obj);
        clone.transform.position = pos;

        WealthBase wealth = clone.GetComponent<WealthBase>();
        if (wealth == null) {
            DestroyImmediate(clone);
            return null;
        }

        SetWealthParent(wealth, id);

        if (serverinfosave) {
            if (GolfPlayerManager.Instance.IsMultiGame()) {
                AddServerWealth(wealth);
            }
        }
        return wealth;
    }

    /// <summary>
    /// Only Dynamite is built, from the Obstacle resource path; any other type or a failed load
    /// returns null. SetObstacleParent parents the clone and gives it an ID, and multiplayer copies
    /// created with serverinfosave set join m_ListServerObstacles.
    /// </summary>
    public ObstacleBase CreateObstacle(CommonDefine.ObstacleTypes type, Vector3 pos, bool serverinfosave = false, int id = 0) {
        switch (type) {
            case CommonDefine.ObstacleTypes.Dynamite: {
                    UnityEngine.Object obj = ResourceManager.Load("Obstacle/Dynamaite", true);
                    if (obj != null) {
                        GameObject objclone = Instantiate(obj) as GameObject;
                        objclone.transform.localScale = Vector3.one;
                        objclone.transform.localRotation = Quaternion.identity;
                        objclone.transform.position = pos;

                        ObstacleBase clone = objclone.GetComponent<ObstacleBase>();
                        SetObstacleParent(objclone.GetComponent<ObstacleBase>(), id);

                        if (serverinfosave) {
                            if (GolfPlayerManager.Instance.IsMultiGame()) {
                                m_ListServerObstacles.Add(clone);
                            }
                        }
                        return clone;
                    }
                }
                break;
        }

        return null;
    }

    /// <summary>
    /// 포물선으로 다이너마이트 생성하기
    /// </summary>
    public void CreateArcDynamite(Vector3 pos) {
        RaycastHit hit;
        if (Physics.Raycast(pos, -Vector3.up, out hit, 10.0f)) {
            pos.y = hit.point.y;
            bool isBottom = hit.collider.CompareTag("bottom");

            ObstacleBase obj = CreateObstacle(CommonDefine.ObstacleTypes.Dynamite, pos, false);
            if(obj == null) {
                return;
            }
            obj.m_ShadowType = CommonDefine.ShadowTypes.Dynamic;
            ArcMissile ac = obj._gameObject.AddComponent<ArcMissile>();
            ac.m_MoveTime = 0.5f;
            ac.m_MaxHeight = 0.5f;
            ac.InitializeMoveParams(pos, 0.0f, null, null, null, false, true, true, isBottom, true);
        }
    }

    #region Network Synchronize

    /// <summary>
    /// 서버가 받은 오브젝트에 대한 정보를 보내주면 오브젝트의 상태를 재설정하는 함수
    /// </summary>
    /// <param name="result"></param>
    public void SetServerSendInfo(ref CResultPlayerTurn result) {
        List<short> m_GetGolfInfo = result.listObtainJewel;
        Dictionary<short, byte> m_CollisionFixedObstacle = result.listCollisionFixedObstacle;
        List<CMoveObstaclePath> m_MoveObstacles = result.listMoveObstaclePath;
        List<CCreateJewelPath> m_CreateJevels = result.listCreateJewelPath;
        List<CCreateObstaclePath> m_CreateObstacles = result.listCreateObstaclePath;
        List<CCreateItemBoxPath> m_CreateItemBoxes = result.listCreateItemBoxPath;

        #region Remove Wealths, ItemBoxes, MoveObstacles
        for (int group = 0 ; group < m_ListServerWealths.Count ; group++) {
            // Walks backwards so RemoveAt does not skip the next entry.
            for (int index = m_ListServerWealths[group].Count - 1 ; index >= 0 ; index--) {
                if (m_ListServerWealths[group][index] == null) {
                    m_ListServerWealths[group].RemoveAt(index);
                    continue;
                }

                bool isJewelBall = false;

                for (int i = 0 ; i < m_GetGolfInfo.Count ; i++) {
                    if (m_GetGolfInfo[i] == m_ListServerWealths[group][index].m_ID) {
                        isJewelBall = true;
                        if (m_ListServerWealths[group][index]._activeSelf) {
                            m_ListServerWealths[group][index].SetActive(false);
                        }
                        // The matched ID is removed from the result too, so it cannot match
                        // another object later in this pass.
                        m_GetGolfInfo.RemoveAt(i);
                        m_ListServerWealths[group].RemoveAt(index);
                        break;
                    }
                }

                if (isJewelBall)
                    continue;

                // A jewel the server says exists is reactivated and placed at the server position.
                // The matched create entry is consumed so it is not spawned again below.
                for (int i = 0 ; i < m_CreateJevels.Count ; i++) {
                    if (m_ListServerWealths[group][index].m_ID == m_CreateJevels[i].i16ID) {
                        isJewelBall = true;
                        if (m_ListServerWealths[group][index]._activeSelf == false)
                            m_ListServerWealths[group][index].SetActive(true);
                        m_ListServerWealths[group][index]._position = Utility.ServerPostoVector3(m_CreateJevels[i].cPos);
                        m_ListServerWealths[group][index]._rotation = Quaternion.identity;
                        m_CreateJevels.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        for (int index = m_ListServerItemBoxs.Count - 1 ; index >= 0 ; index--) {
            if (m_ListServerItemBoxs[index] == null) {
                m_ListServerItemBoxs.RemoveAt(index);
                continue;
            }

            bool isJewelBall = false;

            for (int i = 0 ; i < m_GetGolfInfo.Count ; i++) {
                if (m_GetGolfInfo[i] == m_ListServerItemBoxs[index].m_ID) {
                    isJewelBall = true;
                    if (m_ListServerItemBoxs[index]._activeSelf) {
                        m_ListServerItemBoxs[index].SetActive(false);
                    }
                    m_GetGolfInfo.RemoveAt(i);
                    m_ListServerItemBoxs.RemoveAt(index);
                    break;
                }
            }

            if (isJewelBall)
                continue;

            for (int i = 0 ; i < m_CreateItemBoxes.Count ; i++) {
                if (m_ListServerItemBoxs[index].m_ID == m_CreateItemBoxes[i].i16ID) {
                    isJewelBall = true;
                    if (m_ListServerItemBoxs[index]._activeSelf == false)
                        m_ListServerItemBoxs[index].SetActive(true);
                    m_ListServerItemBoxs[index]._position = Utility.ServerPostoVector3(m_CreateItemBoxes[i].cPos);
                    m_ListServerItemBoxs[index]._rotation = Quaternion.identity;
                    // Item boxes also take their content type from the server entry.
                    m_ListServerItemBoxs[index].SetItemBoxShuffle((CommonDefine.ItemBoxTypes)m_CreateItemBoxes[i].eItemBoxType);
                    m_CreateItemBoxes.RemoveAt(i);
                    break;
                }
            }
        }

        for (int index = m_ListServerObstacles.Count - 1 ; index >= 0 ; index--) {
            if (m_ListServerObstacles[index] == null) {
                m_ListServerObstacles.RemoveAt(index);
                continue;
            }

            bool isRemove = false;

            // Keys are shorts, so the obstacle's ID is cast to match.
            if (m_CollisionFixedObstacle.ContainsKey((short)m_ListServerObstacles[index].m_ID)) {
                ObstacleBase ob = m_ListServerObstacles[index];
                switch (ob.m_ObstacleType) {
                    case CommonDefine.ObstacleTypes.GlassWall: {
                            GlassWall gw = ob as GlassWall;
                            // For glass walls, the value is the remaining crash count: 0 hides and
                            // drops the wall, and any other value shows it with that count. Other
                            // obstacle types are hidden and dropped whatever the value.
                            if (m_CollisionFixedObstacle[(short)m_ListServerObstacles[index].m_ID] <= 0) {
                                if (gw._activeSelf) {
                                    gw.SetActive(false);
                                }
                                m_ListServerObstacles.RemoveAt(index);
                            }
                            else {
                                if (gw._activeSelf == false) {
                                    gw.SetActive(true);
                                }
                                gw.SetCrashCount(m_CollisionFixedObstacle[(short)m_ListServerObstacles[index].m_ID]);
                            }
                        }
                        break;
                    default:
                        if (ob._activeSelf) {
                            ob.SetActive(false);
                        }
                        m_ListServerObstacles.RemoveAt(index);
                        break;
                }

                // The handled key is removed from the result dictionary.
                m_CollisionFixedObstacle.Remove((short)ob.m_ID);
            }
            else {
                if (isRemove)
                    continue;

                for (int i = 0 ; i < m_CreateObstacles.Count ; i++) {
                    if ((short)m_ListServerObstacles[index].m_ID == m_CreateObstacles[i].i16ID) {
                        isRemove = true;
                        if (m_ListServerObstacles[index]._activeSelf == false)
                            m_ListServerObstacles[index].SetActive(true);
                        m_ListServerObstacles[index]._position = Utility.ServerPostoVector3(m_CreateObstacles[i].cPos);
                        m_ListServerObstacles[index].transform.eulerAngles = Utility.ServerRottoVector3(m_CreateObstacles[i].cRot);
                        m_CreateObstacles.RemoveAt(i);
                        break;
                    }
                }
            }
        }
        #endregion

        #region Create Stage Objects
        // Leftover jewel entries spawn new jewels with the server ID, sized by type. A size with
        // no matching template spawns nothing.
        for (int i = 0 ; i < m_CreateJevels.Count ; i++) {
            if (m_CreateJevels[i].eJewelType == EJewelType.Big) {
                CreateWealth(CommonDefine.WealthSizeTypes.Big, Utility.ServerPostoVector3(m_CreateJevels[i].cPos), true, m_CreateJevels[i].i16ID);
            }
            else if (m_CreateJevels[i].eJewelType == EJewelType.Small) {
                CreateWealth(CommonDefine.WealthSizeTypes.Small, Utility.ServerPostoVector3(m_CreateJevels[i].cPos), true, m_CreateJevels[i].i16ID);
            }
        }

        // Leftover obstacle entries are created through CreateObstacle, so only Dynamite entries
        // produce an object.
        for (int i = 0 ; i < m_CreateObstacles.Count ; i++) {
            ObstacleBase ob = CreateObstacle((CommonDefine.ObstacleTypes)m_CreateObstacles[i].btObstacleType,
                                             Utility.ServerPostoVector3(m_CreateObstacles[i].cPos), true, m_CreateObstacles[i].i16ID);
            if (ob != null) {
                ob._transform.eulerAngles = Utility.ServerRottoVector3(m_CreateObstacles[i].cRot);
            }
        }

        for (int index = m_MoveBombs.Count - 1 ; index >= 0 ; index--) {
            if (m_MoveBombs[index] == null) {
                m_MoveBombs.RemoveAt(index);
                continue;
            }

            for (int i = 0 ; i < m_MoveObstacles.Count ; i++) {
                if (m_MoveBombs[index].m_ID == m_MoveObstacles[i].i16ID) {
                    // A collision count of 2 removes the bomb; this is the value GetServerSendInfo
                    // writes for exploded or inactive bombs. Any other value activates the bomb
                    // and moves it to the server position.
                    if (m_MoveObstacles[i].btCollisionCnt == 2) {
                        if (m_MoveBombs[index]._activeSelf) {
                            m_MoveBombs[index].SetActive(false);
                        }
                        m_MoveBombs.RemoveAt(index);
                    }
                    else {
                        if (m_MoveBombs[index]._activeSelf == false)
                            m_MoveBombs[index].SetActive(true);
                        m_MoveBombs[index]._position = Utility.ServerPostoVector3(m_MoveObstacles[i].cPos);
                        m_MoveBombs[index]._transform.eulerAngles = Utility.ServerRottoVector3(m_MoveObstacles[i].cRot);
                        m_MoveBombs[index].BombActive();
                    }
                    m_MoveObstacles.RemoveAt(i);
                    break;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 불필요한 객체가 있는 경우 정보를 수집하는 함수
    /// </summary>
    /// <param name="result"></param>
    public void GetServerSendInfo(ref CResultPlayerTurn result) {
        List<short> m_GetGolfInfo = result.listObtainJewel;
        Dictionary<short, byte> m_CollisionFixedObstacle = result.listCollisionFixedObstacle;
        List<CMoveObstaclePath> m_MoveObstacles = result.listMoveObstaclePath;
        List<CCreateJewelPath> m_CreateJevels = result.listCreateJewelPath;
        List<CCreateObstaclePath> m_CreateObstacles = result.listCreateObstaclePath;
        List<CCreateItemBoxPath> m_CreateItemBoxes = result.listCreateItemBoxPath;

        #region Jewel
        bool isChange = false;
        for (int group = 0 ; group < m_ListServerWealths.Count ; group++) {
            for (int index = m_ListServerWealths[group].Count - 1 ; index >= 0 ; index--) {
                if (m_ListServerWealths[group][index] == null) {
                    m_ListServerWealths[group].RemoveAt(index);
                    continue;
                }

                if (m_ListServerWealths[group][index]._activeSelf == false) {
                    m_GetGolfInfo.Add((short)m_ListServerWealths[group][index].m_ID);
                    m_ListServerWealths[group].RemoveAt(index);
                }
            }
        }
        for (int index = m_ListServerItemBoxs.Count - 1 ; index >= 0 ; index--) {
            if (m_ListServerItemBoxs[index] == null) {
                m_ListServerItemBoxs.RemoveAt(index);
                continue;
            }

            if (m_ListServerItemBoxs[index]._activeSelf == false) {
                m_GetGolfInfo.Add((short)m_ListServerItemBoxs[index].m_ID);
                m_ListServerItemBoxs.RemoveAt(index);
            }
        }
        #endregion

        #region GlassWall
        for (int index = m_ListServerObstacles.Count - 1 ; index >= 0 ; index--) {
            if (m_ListServerObstacles[index] == null) {
                m_ListServerObstacles.RemoveAt(index);
                continue;
            }

            switch (m_ListServerObstacles[index].m_ObstacleType) {
                case CommonDefine.ObstacleTypes.GlassWall: {
                        GlassWall gw = m_ListServerObstacles[index] as GlassWall;
                        // Reads whether the crash count changed before calling
                        // RefreshPrevCrashCount. The result dictionary must not already hold this
                        // ID, since Dictionary.Add throws on a duplicate key.
                        isChange = gw.IsChangeCrashCount;
                        gw.RefreshPrevCrashCount();

                        // An inactive or fully crashed wall is reported with 0 and dropped; a
                        // changed live wall is reported with its count as a byte.
                        if (gw._activeSelf == false || gw.m_CrashCount <= 0) {
                            m_CollisionFixedObstacle.Add((short)gw.m_ID, 0);
                            m_ListServerObstacles.RemoveAt(index);
                        }
                        else if (isChange) {
                            m_CollisionFixedObstacle.Add((short)gw.m_ID, (byte)gw.m_CrashCount);
                        }
                    }
                    break;
                default:
                    if (m_ListServerObstacles[index]._activeSelf == false) {
                        m_CollisionFixedObstacle.Add((short)m_ListServerObstacles[index].m_ID, 0);
                        m_ListServerObstacles.RemoveAt(index);
                    }
                    break;
            }
        }
        #endregion

        #region MoveObstacle
        CMoveObstaclePath cMoveObs = null;
        for (int index = m_MoveBombs.Count - 1 ; index >= 0 ; index--) {
            if (m_MoveBombs[index] == null) {
                m_MoveBombs.RemoveAt(index);
                continue;
            }

            isChange = m_MoveBombs[index].IsChangeBombState;
            m_MoveBombs[index].RefreshPrevBombState();

            // A bomb is reported when its state changed, it is inactive, or it exploded. Inactive
            // or exploded bombs get count 2 and are dropped; others send their BombState as a
            // byte, so a state whose value is 1 sends 1.
            if (isChange || m_MoveBombs[index]._activeSelf == false || m_MoveBombs[index].m_BombState == MoveBomb.BombState.Explosion) {
                cMoveObs = new CMoveObstaclePath();
                cMoveObs.i16ID = (short)m_MoveBombs[index].m_ID;
                Utility.Vector3toServerPos(m_MoveBombs[index]._position, ref cMoveObs.cPos);
                Utility.Vector3toServerRot(m_MoveBombs[index]._transform.eulerAngles, ref cMoveObs.cRot);

                if (m_MoveBombs[index]._activeSelf == false || m_MoveBombs[index].m_BombState == MoveBomb.BombState.Explosion) {
                    cMoveObs.btCollisionCnt = 2;
                    m_MoveObstacles.Add(cMoveObs);
                    m_MoveBombs.RemoveAt(index);
                }
                else {
                    cMoveObs.btCollisionCnt = (byte)m_MoveBombs[index].m_BombState;
                    m_MoveObstacles.Add(cMoveObs);
                }
            }
        }
        #endregion

        #region CreateObstacle
        // Objects created this turn are classified by ID range, matching the counters' starting
        // values: 15000 and up as obstacles, 1000 and up as jewels, 100 and up as item boxes. Each
        // becomes a create entry and joins its server list for later turns. The queue is then
        // cleared, so inactive entries are dropped without a report.
        if (m_ListDynamicServerSendObject.Count > 0) {
            ObstacleBase ob = null;
            for (int index = 0 ; index < m_ListDynamicServerSendObject.Count ; index++) {
                if (m_ListDynamicServerSendObject[index] == null || 
                    m_ListDynamicServerSendObject[index]._activeSelf == false) {
                    continue;
                }

                if (m_ListDynamicServerSendObject[index].m_ID >= 15000) {
                    ob = m_ListDynamicServerSendObject[index] as ObstacleBase;
                    CCreateObstaclePath obPath = new CCreateObstaclePath();
                    obPath.i16ID = (short)ob.m_ID;
                    obPath.btObstacleType = (byte)ob.m_ObstacleType;
                    Utility.Vector3toServerPos(ob._position, ref obPath.cPos);
                    Utility.Vector3toServerRot(ob._transform.eulerAngles, ref obPath.cRot);
                    m_CreateObstacles.Add(obPath);

                    m_ListServerObstacles.Add(m_ListDynamicServerSendObject[index] as ObstacleBase);
                }
                else if (m_ListDynamicServerSendObject[index].m_ID >= 1000) {
                    WealthBase wb = m_ListDynamicServerSendObject[index] as WealthBase;
                    CCreateJewelPath cjp = new CCreateJewelPath();
                    cjp.i16ID = (short)wb.m_ID;
                    if (wb.m_WealthSizeType == CommonDefine.WealthSizeTypes.Big) {
                        cjp.eJewelType = EJewelType.Big;
                    }
                    else {
                        cjp.eJewelType = EJewelType.Small;
                    }
                    Utility.Vector3toServerPos(wb._position, ref cjp.cPos);
                    m_CreateJevels.Add(cjp);

                    AddServerWealth(m_ListDynamicServerSendObject[index] as WealthBase);
                }
                else if (m_ListDynamicServerSendObject[index].m_ID >= 100) {
                    CCreateItemBoxPath cib = new CCreateItemBoxPath();
                    cib.i16ID = (short)m_ListDynamicServerSendObject[index].m_ID;
                    Utility.Vector3toServerPos(m_ListDynamicServerSendObject[index]._position, ref cib.cPos);
                    m_CreateItemBoxes.Add(cib);
                    
                    m_ListServerItemBoxs.Add(m_ListDynamicServerSendObject[index] as ItemBox);
                }
            }

            m_ListDynamicServerSendObject.Clear();
        }
        #endregion
    }

    /// <summary>
    /// 서버에서 보낸 이펙트 재생
    /// </summary>
    /// <param name="packet"></param>
    public void PathEventProcessing(bool isForceupdate, ref MiniGolfKing.Protocol.Pack_BallPath packet) {
        SetAnimationPlayTime(packet.f32AniTime, isForceupdate);
        NetworkCollisionObstacle(ref packet.listCollisionObstale);
        NetworkObtainWealth(ref packet.listObtainJewel);
        NetworkObtainItembox(ref packet.listCollisonItemBox);
    }

    /// <summary>
    /// 아이템 박스 액션 {벙커, 텔레포트, 셔플, 2스트로크, 3스트로크}
    /// </summary>
    public void NetworkObtainItembox(ref List<CCollisionItemBox> listObtinaItembox) {
        if (listObtinaItembox.Count <= 0) {
            return;
        }

        GolfBall me = GolfBallController.Instance.m_MyBall;
        GolfBall other = GolfBallController.Instance.m_OpponentBall;
        GolfBall curr = null;

        for (int index = 0 ; index < listObtinaItembox.Count ; index++) {
            if (listObtinaItembox[index].i64PID == me.PID) {
                curr = me;
            }
            else {
                curr = other;
            }

            for (int i = 0 ; i < m_ListServerItemBoxs.Count ; i++) {
                if (m_ListServerItemBoxs[i] == null || m_ListServerItemBoxs[i]._activeSelf == false) {
                    continue;
                }
                if (listObtinaItembox[index].ItemBoxID == m_ListServerItemBoxs[i].m_ID) {
                    curr.ObtainItemBox(m_ListServerItemBoxs[i]);
                    m_ListServerItemBoxs.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 보석 획득 {서버가 보석획득 확인함}
    /// </summary>
    public void NetworkObtainWealth(ref List<CObtainJewel> listObtainJewel) {
        if (listObtainJewel.Count <= 0) {
            return;
        }

        GolfBall me = GolfBallController.Instance.m_MyBall;
        GolfBall other = GolfBallController.Instance.m_OpponentBall;
        GolfBall curr = null;
        int currgroup = 0;

        for (int index = 0 ; index < listObtainJewel.Count ; index++) {
            if (listObtainJewel[index].i64PID == me.PID) {
                curr = me;
            }
            else {
                curr = other;
            }

            if (listObtainJewel[index].i16JewelGroupID >= m_ListServerWealths.Count) {
                currgroup = 0;
            }
            else {
                currgroup = listObtainJewel[index].i16JewelGroupID;
            }

            for (int i = 0 ; i < m_ListServerWealths[currgroup].Count ; i++) {
                if (m_ListServerWealths[currgroup][i] == null || m_ListServerWealths[currgroup][i]._activeSelf == false) {
                    continue;
                }
                if (listObtainJewel[index].i16JewelID == m_ListServerWealths[currgroup][i].m_ID) {
                    curr.ObtainWealth(m_ListServerWealths[currgroup][i]);
                    m_ListServerWealths[currgroup].RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 서버에서 받은 장애물 충돌 처리
    /// (다이너마이트, 유리벽, 큰 돌, 투석기, 포물선 이동, 토네이도, 대포, 모래늪)
    /// </summary>
    public void NetworkCollisionObstacle(ref List<CCollisionObstacle> listObstacle) {
        for (int i = 0 ; i < listObstacle.Count ; i++) {
            if (listObstacle[i].i16ID < 10000) {
                continue;
            }
            for (int j = 0 ; j < m_ListServerObstacles.Count ; j++) {
                if (m_ListServerObstacles[j] == null || m_ListServerObstacles[j]._activeSelf == false) {
                    continue;
                }
                if ((short)m_ListServerObstacles[j].m_ID == listObstacle[i].i16ID) {
                    switch (m_ListServerObstacles[j].m_ObstacleType) {
                        // Dynamite triggers BombAction on the ball of the given player.
                        case CommonDefine.ObstacleTypes.Dynamite:
                            long bombpid = GolfPlayerManager.Instance.GetPlayerPID((CommonDefine.PlayerTurn)listObstacle[i].btPlayerIndex);
                            GolfBall bombtarget = GolfBallController.Instance.GetGolfBall(bombpid);
                            if (bombtarget != null) {
                                bombtarget.BombAction(m_ListServerObstacles[j]);
                            }

                            break;
                        // Glass walls receive the server's collision count.
                        case CommonDefine.ObstacleTypes.GlassWall:
                            GlassWall gw = m_ListServerObstacles[j] as GlassWall;
                            gw.ReciveCollisonGlassWall(listObstacle[i].btCollisionCnt);
                            break;
                        case CommonDefine.ObstacleTypes.BigStone:
                        case CommonDefine.ObstacleTypes.CandyBigStone:
                            m_ListServerObstacles[j].CollisonAudioPlayAll(false);
                            break;
                        case CommonDefine.ObstacleTypes.Catapult:
                            long catapultid = GolfPlayerManager.Instance.GetPlayerPID((CommonDefine.PlayerTurn)listObstacle[i].btPlayerIndex);
                            GolfBall cattarget = GolfBallController.Instance.GetGolfBall(catapultid);
                            if (cattarget != null) {
                                if(listObstacle[i].btStep == 1)
                                {
                                    cattarget.IsCatapult = true;
                                    m_ListServerObstacles[j].CollisonAudioPlay(0, true);
                                    m_ListServerObstacles[j].PlayAnimation(true ,0);
                                }
                       
                                else
                                {
                                    cattarget.CaptapultStop();
                                }
                                

                            }
                            break;
                        // Step 2 replays the collision sound without ending the move; any other
                        // step except 1 stops the ball's arc move.
                        case CommonDefine.ObstacleTypes.ArcPosMove:
                            long arcpid = GolfPlayerManager.Instance.GetPlayerPID((CommonDefine.PlayerTurn)listObstacle[i].btPlayerIndex);
                            GolfBall arctarget = GolfBallController.Instance.GetGolfBall(arcpid);
                            if (arctarget != null) {
                                if(listObstacle[i].btStep == 1)
                                {
                                    arctarget.IsArcPosMove = true;
                                    m_ListServerObstacles[j].CollisonAudioPlay(0, true);
                                    m_ListServerObstacles[j].PlayAnimation(true, 0);
                                }
                                else if(listObstacle[i].btStep == 2)
                                {
                                    m_ListServerObstacles[j].CollisonAudioPlay(0, false);
                                }
                                else
                                {
                                    arctarget.ArcMovePosStop();
                                }
        
                            }
                            break;
                        // Tornado and quick sand restart their first sound on entry. On exit they
                        // fade that sound out, play the second sound and release the ball.
                        case CommonDefine.ObstacleTypes.Tornado:
                            long tornadoid = GolfPlayerManager.Instance.GetPlayerPID((CommonDefine.PlayerTurn)listObstacle[i].btPlayerIndex);
                            GolfBall tornadotarget = GolfBallController.Instance.GetGolfBall(tornadoid);
                            if (tornadotarget != null) {
                                if (listObstacle[i].btStep == 1)
                                {
                                    tornadotarget.IsTornado = true;
                                    m_ListServerObstacles[j].StopCollisionAudioSource(0);
                                    m_ListServerObstacles[j].CollisonAudioPlay(0, true);
                                }
                           
                                else
                                {
                                    AudioManager.Instance.StopFadeAudioSource(m_ListServerObstacles[j].GetCollisonAudioSource(0));
                                    m_ListServerObstacles[j].CollisonAudioPlay(1, true);
                                    tornadotarget.TornadoStop();
                                }
                            }
                            break;
                        case CommonDefine.ObstacleTypes.Cannon:
                            long cannonid = GolfPlayerManager.Instance.GetPlayerPID((CommonDefine.PlayerTurn)listObstacle[i].btPlayerIndex);
                            GolfBall cannontarget = GolfBallController.Instance.GetGolfBall(cannonid);
                            if (cannontarget != null) {
                                // Step 1 hands the ball to the cannon, step 2 tells the cannon the
                                // flight is done, and any other step stops the ball.
                                Cannon cannon = m_ListServerObstacles[j] as Cannon;
                                if (listObstacle[i].btStep == 1) {
                                    cannontarget.IsCannonBall = true;
                                    cannon.SetTarget(cannontarget);
                                    cannon.CollisonAudioPlay(0, true);
                                }
                                else if (listObstacle[i].btStep == 2) {
                                    cannon.BallMoveComplete();
                                }
                                else {
                                    cannontarget.CannonMoveStop();
                                }
                            }
                            break;
                        case CommonDefine.ObstacleTypes.QuickSand:
                            long sandpid = GolfPlayerManager.Instance.GetPlayerPID((CommonDefine.PlayerTurn)listObstacle[i].btPlayerIndex);
                            GolfBall sandtarget = GolfBallController.Instance.GetGolfBall(sandpid);
                            if (sandtarget != null) {
                                if(listObstacle[i].btStep == 1)
                                {
                                    sandtarget.IsQuickSand = true;
                                    m_ListServerObstacles[j].StopCollisionAudioSource(0);
                                    m_ListServerObstacles[j].CollisonAudioPlay(0, true);
                                }
                             
                                else
                                {
                                    AudioManager.Instance.StopFadeAudioSource(m_ListServerObstacles[j].GetCollisonAudioSource(0));
                                    m_ListServerObstacles[j].CollisonAudioPlay(1, true);
                                    sandtarget.QuickSandStop();
                                }
                            }
                            break;
                    }
                    // Stops at the first match, so each entry affects only one obstacle.
                    break;
                }
            }
        }
    }
    #endregion
}
