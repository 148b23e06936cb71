/*
 * Shows tutorial hint balloons beside a followed transform. StartTutorial resets the counters and
 * picks a hint function for the account's current tutorial step. On the first ReadyBall call the
 * step's opening text is shown; later calls update consecutive green and fairway counts and ask
 * that function for a hint. ActiveBalloon shows one of four balloons, chosen by the click area's
 * rotation, and LateUpdate keeps them at the followed transform plus an offset. CompleteTutorial
 * shows a closing message for steps 2 and 3.
 */
using I2.Loc;
using System;
using UnityEngine;

public class UITutorialMessage : MonoBehaviourObject
{
    public enum eStep { TUTO_1, TUTO_2, TUTO_3, TOTAL }
    public enum eDirection { LEFT, TOP, RIGHT, BOTTOM, TOTAL }

    /// <summary>
    /// Takes the bunker flag, green count and fairway count, and returns the hint, or empty for
    /// none.
    /// </summary>
    private Func<bool, int, int, string> funcReadyBall;

    /// <summary>
    /// Indexed by eDirection, so it needs LEFT, TOP, RIGHT and BOTTOM in that order.
    /// </summary>
    public GameObject[] m_msgBalloons;
    [SerializeField]
    private Vector3 m_offsetPos = Vector3.zero;

    private Camera m_UICamera = null;
    // 튜토리얼에서 공 이동시 공을 따라다닌다.
    private Transform m_targetTrans = null;

    private eStep m_step = eStep.TOTAL;
    private int m_subStep = 0;
    private bool m_isFirst = true;
    private int m_fairCount = 0;
    private int m_greenCount = 0;

    /// <summary>
    /// One-shot flags for step 3: each hint shows once per StartTutorial.
    /// </summary>
    private bool m_isActiveStep3Green = true;
    private bool m_isActiveStep3Fair = true;

    private readonly string[] TUTORIAL_TEXT = {
        "환영합니다. 공을 홀 안으로 넣어 보세요!",
        "바람이 생겼네요! 바람에 주의해서 스윙 하세요!",
        "제한 시간에 주의 하세요!",
    };

    void OnDisable()
    {
        DeactiveBalloon();
    }

    public void StartTutorial(Transform player1Pos)
    {
        m_subStep = 0;
        m_fairCount = 0;
        m_greenCount = 0;
        m_targetTrans = player1Pos;
        m_UICamera = PrefabManager.Instance.UI2DCamera;
        m_isFirst = true;
        DeactiveBalloon();

        // Steps with no case leave no hint function, so later ReadyBall calls show nothing after
        // the opening text.
        switch (MiniGolfAccountManager.Instance.TutorialStep)
        {
            case CommonDefine.TutorialStepTypes.Step1:
                funcReadyBall = Tutorial_1_ReadyBall;
                break;
            case CommonDefine.TutorialStepTypes.Step2:
                funcReadyBall = Tutorial_2_ReadyBall;
                break;
            case CommonDefine.TutorialStepTypes.Step3:
                funcReadyBall = Tutorial_3_ReadyBall;

                m_isActiveStep3Green = true;
                m_isActiveStep3Fair = true;
                break;
            default:
                funcReadyBall = null;
                break;
        }
    }

    public void CompleteTutorial()
    {
        string text = string.Empty;
        switch (MiniGolfAccountManager.Instance.TutorialStep)
        {
            case CommonDefine.TutorialStepTypes.Step2:
                text = LocalizationManager.GetTermTranslation("Tutorial_01_005");
                break;
            case CommonDefine.TutorialStepTypes.Step3:
                text = LocalizationManager.GetTermTranslation("Tutorial_02_006");
                break;
            default:
                break;
        }

        // Rotation 0 selects the TOP balloon. ActiveBalloon resets the offset, so the higher
        // offset has to be set after it. It is set even when no text is shown.
        ActiveBalloon(0, text);

        m_offsetPos.y = .6f;
    }

    public void DeactiveBalloon()
    {
        foreach (var item in m_msgBalloons)
        {
            item.SetActive(false);
        }
    }

    public void ReadyBall(EBallState ballState, Transform clickArea)
    {
        if (m_isFirst)
        {
            m_isFirst = false;
            // 첫 시작인 경우
            string text = LocalizationManager.GetTermTranslation(string.Format("Tutorial_0{0}_001", (int)(MiniGolfAccountManager.Instance.TutorialStep)));
            ActiveBalloon(0, text);
        }
        else
        {
            bool isBunker = false;
            switch (ballState)
            {
                // Counts are consecutive. A bunker clears both, a green or fairway landing clears
                // the other count, and any other state leaves both unchanged.
                case EBallState.Bunker:
                    m_fairCount = 0;
                    m_greenCount = 0;
                    isBunker = true;
                    break;
                case EBallState.Green:
                    m_greenCount++;
                    m_fairCount = 0;
                    break;
                case EBallState.FairWay:
                    m_fairCount++;
                    m_greenCount = 0;
                    break;
                default:
                    break;
            }

            string text = string.Empty;
            if(funcReadyBall != null)
            {
                text = funcReadyBall.Invoke(isBunker, m_greenCount, m_fairCount);
            }
            
            ActiveBalloon(clickArea.transform.localEulerAngles.z, text);
        }
    }

    private void ActiveBalloon(float rotZ, string text)
    {
        // Empty text returns before anything is hidden, so the current balloon stays up.
        if (string.IsNullOrEmpty(text) == true)
            return;

        // Maps angles into -180..180. So 270 becomes -90 and picks LEFT, 30 picks TOP, 200 becomes
        // -160 and picks BOTTOM, and 90 picks RIGHT. Exactly 45 or -45 falls to the side branches.
        if(180 < rotZ)
        {
            rotZ -= 360f;
        }

        foreach (var item in m_msgBalloons)
        {
            item.SetActive(false);
        }

        m_offsetPos = Vector3.zero;
        int index = -1;
        if (45f > Mathf.Abs(rotZ))
        {
            index = (int)eDirection.TOP;
            m_offsetPos.y += .2f;
        }
        else if (135 < Mathf.Abs(rotZ))
        {
            index = (int)eDirection.BOTTOM;
            m_offsetPos.y -= .1f;
        }
        else if(0 < rotZ)
        {
            index = (int)eDirection.RIGHT;
            m_offsetPos.x -= .1f;
        }
        else
        {
            index = (int)eDirection.LEFT;
            m_offsetPos.x += .1f;
        }

        if(-1 < index)
        {
            m_msgBalloons[index].SetActive(true);
            var label = m_msgBalloons[index].transform.GetComponentInChildren<UILabel>();
            if(label != null)
            {
                label.text = text;
            }
        }
    }

    /// <summary>
    /// A bunker wins over the counts. One green gives 002, and two or more greens or fairways in a
    /// row give 003. A first fairway landing returns nothing.
    /// </summary>
    private string Tutorial_1_ReadyBall(bool isBunker, int greenCount, int fairCount)
    {
        if (isBunker == true)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_01_004");
        }
        else if (greenCount == 1)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_01_002");
        }
        else if (2 <= greenCount)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_01_003");
        }
        else if (2 <= fairCount)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_01_003");
        }

        return string.Empty;
    }

    /// <summary>
    /// Works like step 1, but any green streak gives 004, two fairways give 003 and a bunker gives
    /// 005.
    /// </summary>
    private string Tutorial_2_ReadyBall(bool isBunker, int greenCount, int fairCount)
    {
        if (isBunker == true)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_02_005");
        }
        else if (greenCount == 1)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_02_004");
        }
        else if (2 <= greenCount)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_02_004");
        }
        else if (2 <= fairCount)
        {
            return LocalizationManager.GetTermTranslation("Tutorial_02_003");
        }

        return string.Empty;
    }

    /// <summary>
    /// Bunkers are ignored and green takes priority. Once the green hint has shown, later green
    /// landings return nothing rather than checking the fairway hint.
    /// </summary>
    private string Tutorial_3_ReadyBall(bool isBunker, int greenCount, int fairCount)
    {
        if (0 < greenCount)
        {
            if (m_isActiveStep3Green == true)
            {
                m_isActiveStep3Green = false;
                return LocalizationManager.GetTermTranslation("Tutorial_03_003");
            }
        }
        else if (0 < fairCount)
        {
            if (m_isActiveStep3Fair == true)
            {
                m_isActiveStep3Fair = false;
                return LocalizationManager.GetTermTranslation("Tutorial_03_002");
            }
        }

        return string.Empty;
    }

    void LateUpdate()
    {
        // StartTutorial sets the camera, which serves only as a gate here; until then the object
        // is not moved.
        if (m_UICamera == null)
            return;

        if (m_targetTrans != null)
        {
            this._position = m_targetTrans.position + m_offsetPos;
            return;
        }
    }
}
