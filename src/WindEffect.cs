/*
 * Shows a wind indicator whose rotation follows the wind direction relative to the camera, with
 * one of three strength visuals active. Awake gathers the particle systems and hides all three
 * visuals. SetWindEffet rotates the indicator and picks a visual. Update steps the particles by
 * hand while the game is paused and resumes normal play afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindEffect : MonoBehaviourObject
{
    public Transform m_WindRotation;
    public GameObject m_WindLow;
    public GameObject m_WindMiddle;
    public GameObject m_WindHigh;

    private bool m_isUntimeScalePlay;
    private List<ParticleSystem> m_listParticleSystems = new List<ParticleSystem>();
    private Vector3 m_WindDir = Vector3.zero;

    void Awake()
    {
        ParticleSystem tempPS = _gameObject.GetComponent<ParticleSystem>();
        if (tempPS != null)
        {
            m_listParticleSystems.Add(tempPS);
        }

        ParticleSystem[] tempObjs = _gameObject.GetComponentsInChildren<ParticleSystem>();
        if (tempObjs != null && tempObjs.Length > 0)
        {

            for (int i = 0; i < tempObjs.Length; i++)
            {
                m_listParticleSystems.Add(tempObjs[i]);
            }
        }

        if (m_WindLow != null)
            m_WindLow.SetActive(false);
        if (m_WindMiddle != null)
            m_WindMiddle.SetActive(false);
        if (m_WindHigh != null)
            m_WindHigh.SetActive(false);
    }

    void Update()
    {
        // While timeScale is near zero, each listed system is advanced by unscaled time so the
        // wind keeps moving during a pause.
        if (Time.timeScale < 0.01f)
        {
            if (!m_isUntimeScalePlay)
            {
                UntimeScaleParticlePlay();
            }

            for (int i = 0; i < m_listParticleSystems.Count; i++)
            {
                if (m_listParticleSystems[i] != null)
                {
                    m_listParticleSystems[i].Simulate(Time.unscaledDeltaTime, false, false);
                }
            }
        }
        else
        {
            if (m_isUntimeScalePlay)
            {
                ParticlePlay();
            }
        }
    }

    //바람 방향 = 카메라가 바라보는 방향과 평행한 방향을 0, 시계 방향으로 그 각도를 돌림(x=0 . y=0, z값의 범위는 최대 360도)
    //바람 세기 = 0 ~ 10, 0 컬 수 있음.0~3 은 약, 4~7은 중, 8~10은 강
    public void SetWindEffet(Vector3 dir, float power)
    {
        if (m_WindRotation != null)
        {
            // Both vectors are flattened so only the horizontal angle between the camera's view
            // and the wind counts. That angle goes into the z Euler angle of m_WindRotation.
            // Camera.main must exist.
            Vector3 v1 = Camera.main.transform.forward;
            v1.y = 0f;
            dir.y = 0f;
            float angle = Utility.CalculateAngle(v1, dir);

            v1.x = 0f;
            v1.y = 0f;
            v1.z = angle;
            m_WindRotation.eulerAngles = v1;

            // Ranges are inclusive at the top: 3 selects low, 3.5 and 7 select middle, and 8
            // selects high. Everything here runs only when m_WindRotation is set.
            if (0f <= power && power <= 3f)
            {
                if (m_WindLow != null)
                    m_WindLow.SetActive(true);
                if (m_WindMiddle != null)
                    m_WindMiddle.SetActive(false);
                if (m_WindHigh != null)
                    m_WindHigh.SetActive(false);
            }
            else if (3f < power && power <= 7f)
            {
                if (m_WindLow != null)
                    m_WindLow.SetActive(false);
                if (m_WindMiddle != null)
                    m_WindMiddle.SetActive(true);
                if (m_WindHigh != null)
                    m_WindHigh.SetActive(false);
            }
            else
            {
                if (m_WindLow != null)
                    m_WindLow.SetActive(false);
                if (m_WindMiddle != null)
                    m_WindMiddle.SetActive(false);
                if (m_WindHigh != null)
                    m_WindHigh.SetActive(true);
            }
        }
    }

	void ParticlePlay()
	{
		m_isUntimeScalePlay = false;
		for (int i = 0; i < m_listParticleSystems.Count; i++)
		{
			if (m_listParticleSystems[i] != null)
			{
				m_listParticleSystems[i].Play(true);
			}
		}
	}

	void UntimeScaleParticlePlay()
	{
		m_isUntimeScalePlay = true;
	}
}
