/*
 * Plays a seagull sequence over a golf ball, stepped one state per Update using unscaled time. The
 * bird rises to height 3, jumps to a point offset from the ball, and flies over it. It then drops
 * four arc dynamites around the ball and flies away before idling in End. StartAction captures the
 * ball position once and sets the callbacks, which fire after the rise and after the exit.
 */
using UnityEngine;

public class SeagullEffect : MonoBehaviourObject
{
    public Animation m_Animation = null;
    public AnimationClip m_AnimationClip = null;

    private enum ePlayAction
    {
        FlyUp,
        MoveToEnemy,
        DropDynamite,
        GoOut,
        End
    }
    private ePlayAction playAction;

    private Vector3 targetEnemy;
    private Vector3 targetUP;
    private Vector3 targetEnemyUp;
    private Vector3 targetOut;

    private System.Action m_EndCallback = null;
    System.Action<SeagullEffect> m_FlyUpCallback;
    private GolfBall golfball;

    private float speed = 10f;

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void StartAction(GolfBall ball, System.Action<SeagullEffect> flyupCallback, System.Action endCallback)
    {
        golfball = ball;
        // The ball position is read only here, so the drop point does not follow a ball that moves
        // later.
        var target = golfball._localPosition;

        playAction = ePlayAction.FlyUp;
        targetUP = new Vector3(_localPosition.x, 3f, _localPosition.z);
        targetEnemy = target;
        targetEnemyUp = new Vector3(target.x, 3f, target.z); ;

        m_FlyUpCallback = flyupCallback;
        m_EndCallback = endCallback;

        StopAllCoroutines();
        if (m_Animation != null && m_AnimationClip != null)
        {
            StartCoroutine(Utility.AnimationPlay(m_Animation, m_AnimationClip.name, null, -1f));
        }
    }

    // Update is called once per frame
    void Update()
    {
        float move_speed = speed * Time.unscaledDeltaTime;

        if (playAction == ePlayAction.FlyUp)
        {
            // On reaching the rise point, the bird is moved to 10 units left of and 10 units
            // beyond the ball at height 3 and turned to yaw 130. It then moves on, and the fly-up
            // callback gets this instance.
            if (_localPosition == targetUP)
            {
                _transform.localRotation = Quaternion.Euler(0f, 130f, 0f);
                _localPosition = new Vector3(targetEnemy.x - 10f, 3f, targetEnemy.z + 10f);
                playAction = ePlayAction.MoveToEnemy;

                if(m_FlyUpCallback!=null){
                    m_FlyUpCallback(this);
                }
            }
            else
            {
                _localPosition = Vector3.MoveTowards(_localPosition, targetUP, move_speed);
            }
        }
        else if (playAction == ePlayAction.MoveToEnemy)
        {
            if (_localPosition == targetEnemyUp)
            {
                playAction = ePlayAction.DropDynamite;
            }
            else
            {
                _localPosition = Vector3.MoveTowards(_localPosition, targetEnemyUp, move_speed);
            }
        }
        else if (playAction == ePlayAction.DropDynamite)
        {
            // This state lasts a single frame: four dynamites go 1.5 units ahead of, behind and to
            // the left of the captured position, and 1 unit to the right of it.
            Vector3 tpos = new Vector3(targetEnemy.x, targetEnemy.y, targetEnemy.z + 1.5f);
            RoundManager.Instance.CreateArcDynamite(tpos);

            tpos = new Vector3(targetEnemy.x, targetEnemy.y, targetEnemy.z - 1.5f);
            RoundManager.Instance.CreateArcDynamite(tpos);

            tpos = new Vector3(targetEnemy.x - 1.5f, targetEnemy.y, targetEnemy.z);
            RoundManager.Instance.CreateArcDynamite(tpos);

            tpos = new Vector3(targetEnemy.x + 1f, targetEnemy.y, targetEnemy.z);
            RoundManager.Instance.CreateArcDynamite(tpos);

            // The exit point lies 10 units along x and -10 along z from the bird's current spot,
            // mirroring the entry offset.
            targetOut = new Vector3(_localPosition.x + 10f, 3f, _localPosition.z - 10f);
            playAction = ePlayAction.GoOut;
        }
        else if (playAction == ePlayAction.GoOut)
        {
            if (_localPosition == targetOut)
            {
                if (m_EndCallback != null)
                {
                    m_EndCallback();
                }
                // End has no branch in Update, so the bird stays still and the end callback is not
                // repeated.
                playAction = ePlayAction.End;
            }
            else
            {
                _localPosition = Vector3.MoveTowards(_localPosition, targetOut, move_speed);
            }
        }
    }
}
