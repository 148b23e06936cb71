/*
 * Static helpers that drive NGUI widgets. Two coroutines count a label's number from a start value
 * to an end value over time. Other helpers sample animation poses, format numbers and names, and
 * fill equipment ability panels and skill slots from reference table rows fetched through
 * DataManager.Instance. The coroutines have to be run by a MonoBehaviour; each writes the exact
 * end value before calling its optional completion callback. The ability routines show current
 * values, maximum-level values and, when asked, the next-level gain, so a caller switching the
 * level-up preview on or off has to call them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIUtility
{
	/// <summary>
	/// Callback type for ChipLabelAnim's completion notice; it takes and returns nothing.
	/// </summary>
	public delegate void VoidDelegate();

	/// <summary>
	/// Counts a label from startChip to endChip. startTime is a delay from the call, and endTime -
	/// startTime is the length of the count, both in seconds; with setFirstTime the start value is
	/// shown during the delay. The count is linear: with startTime 1, endTime 3, startChip 0 and
	/// endChip 1000, the label holds 0 for one second, shows 500 one second into the count, and
	/// ends on exactly 1000 before delegateEnd runs.
	/// </summary>
	public static IEnumerator ChipLabelAnim(UILabel label, float startTime, float endTime, long startChip, long endChip, bool setFirstTime, VoidDelegate delegateEnd = null)
	{
		float durTime = endTime - startTime;
		// Absolute start of the count on TimeHelper's clock; the loop measures progress against
		// it.
		float playTime = TimeHelper.time + startTime;
		if (setFirstTime)
		{
			label.text = Localization.Get("Number", startChip);
		}
		yield return new WaitForSeconds(startTime);
		while (TimeHelper.time < playTime + durTime)
		{
			// The clamp keeps the fraction within 0..1 even when a frame lands just outside the
			// count window.
			float dur = Mathf.Clamp01((TimeHelper.time - playTime) / durTime);
			// Intermediate values pass through float, so endChip is written again after the loop
			// to show the exact final amount.
			long curChip = (long)((float)(endChip - startChip) * dur) + startChip;
			label.text = Localization.Get("Number", curChip);
			// Yielding 0 resumes on the next frame, so the label updates once per frame.
			yield return 0;
		}
		label.text = Localization.Get("Number", endChip);
		if (delegateEnd != null)
		{
			delegateEnd();
		}
	}

	/// <summary>
	/// Returns the label widget's width and height, or Vector2.zero when the label, its bitmap font
	/// or its cached transform is null.
	/// </summary>
	public static Vector2 LabelPixelSize(UILabel label, string text)
	{
		if (label == null || label.bitmapFont == null || label.cachedTransform == null)
		{
			return Vector2.zero;
		}
		return new Vector2((float)label.width, (float)label.height);
	}

	/// <summary>
	/// Returns text only when it is non-empty and LabelPixelSize reports a non-zero width;
	/// otherwise returns failText. Because of that check, a label without a bitmap font always gets
	/// failText.
	/// </summary>
	public static string SetLabelTextPossible(UILabel label, string text, string failText)
	{
		if (string.IsNullOrEmpty(text) || UIUtility.LabelPixelSize(label, text).x == 0f)
		{
			return failText;
		}
		return text;
	}

	/// <summary>
	/// Shortens a name for display. If there is a space, only the part before the first space is
	/// kept: "ab cd" becomes "ab", and a name that starts with a space becomes empty. Otherwise,
	/// names of 10 or more characters keep their first 9 plus "...", so "abcdefghijk" becomes
	/// "abcdefghi...". strName must not be null.
	/// </summary>
	public static void SetUserName(UILabel lblUsername, string strName)
	{
		int SpacePos = strName.IndexOf(' ');
		if (SpacePos >= 0)
		{
			lblUsername.text = strName.Substring(0, SpacePos);
		}
		else if (strName.Length >= 10)
		{
			lblUsername.text = strName.Substring(0, 9) + "...";
		}
		else
		{
			lblUsername.text = strName;
		}
	}

	/// <summary>
	/// True when curValue is at least goalValueMin and, unless goalValueMax is negative, at most
	/// goalValueMax; a negative maximum means there is no upper bound. With min 5 and max -1, 1000
	/// passes; with min 5 and max 10, 11 fails.
	/// </summary>
	public static bool IsConditionValueOk(long curValue, long goalValueMin, long goalValueMax)
	{
		return goalValueMin <= curValue && (goalValueMax < 0L || curValue <= goalValueMax);
	}

	/// <summary>
	/// Hides the texture and shows the sprite with the given name; either widget may be null and is
	/// then skipped.
	/// </summary>
	private static void SetSprite(string strSpriteName, UISprite pSprite, UITexture pTexture)
	{
		if (null != pTexture)
		{
			pTexture.gameObject.SetActive(false);
		}
		if (null != pSprite)
		{
			pSprite.gameObject.SetActive(true);
			pSprite.spriteName = strSpriteName;
		}
	}

	/// <summary>
	/// Does nothing when go has no UIDragScrollView. Otherwise it moves the scroll view that
	/// component refers to.
	/// </summary>
	public static void ScrollViewMoveRelative(GameObject go, Vector3 moveRelative, bool bounds)
	{
		UIDragScrollView scrollView = go.GetComponent<UIDragScrollView>();
		if (null != scrollView)
		{
			// Subtracting the current local position turns moveRelative into a target position:
			// from (0,100,0) with moveRelative (0,40,0), the view moves by (0,-60,0).
			scrollView.scrollView.MoveRelative(moveRelative - scrollView.scrollView.transform.localPosition);
			scrollView.scrollView.RestrictWithinBounds(bounds);
		}
	}

	/// <summary>
	/// Uses the current culture's group separator with at least one digit: 1234567 gives
	/// "1,234,567" under an English culture, and 0 gives "0".
	/// </summary>
	public static string ConvertStringAddComma(int value)
	{
		return string.Format("{0:#,##0}", value);
	}

	/// <summary>
	/// Maps a world point seen by the follow camera's main camera into the UI camera's world space
	/// through viewport coordinates. It then sets z to 0 so the point lies on the UI plane.
	/// </summary>
	public static Vector3 Get3DPostoWorldPoint(Camera uiCamera, Vector3 pos)
	{
		Vector3 MyPos = GolfFollowCamera.Instance.MainCamera.WorldToViewportPoint(pos);
		Vector3 NewPos = uiCamera.ViewportToWorldPoint(MyPos);
		NewPos.z = 0f;
		return NewPos;
	}

	/// <summary>
	/// Plays clipName on ani while counting label from startScore to endScore. Both are driven by
	/// hand from Time.realtimeSinceStartup, which keeps advancing when Time.timeScale is zero. Each
	/// frame, the clip's normalized time is set to the same fraction as the number and ani.Sample
	/// applies it. Any wrap mode other than PingPong ends once the clip length has elapsed, then
	/// writes endScore and calls onComplete.
	/// </summary>
	public static IEnumerator ScoreLabelCoroutine(Animation ani, string clipName, UILabel label, int startScore, int endScore, Action onComplete = null)
	{
		if (ani == null || label == null)
		{
			yield break;
		}
		// clipName must name a clip on ani; that clip's length sets how long the count takes.
		AnimationState _currState = ani[clipName];
		bool isPlaying = true;
		float _progressTime = 0f;
		float _timeAtLastFrame = 0f;
		float _timeAtCurrentFrame = 0f;
		float deltaTime = 0f;
		float endTime = _currState.length;
		label.text = string.Format("{0}", startScore);
		// Stopping before Play makes the clip start again from its beginning.
		ani.Stop();
		ani.Play(clipName);
		_timeAtLastFrame = Time.realtimeSinceStartup;
		while (isPlaying)
		{
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
			deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
			_timeAtLastFrame = _timeAtCurrentFrame;
			_progressTime += deltaTime;
			// With a 2-second clip counting from 0 to 50, dur is 0.5 after one second and the
			// label shows 25.
			float dur = Mathf.Clamp01(_progressTime / endTime);
			label.text = string.Format("{0}", Mathf.RoundToInt((float)(endScore - startScore) * dur) + startScore);
			_currState.normalizedTime = dur;
			ani.Sample();
			if (_progressTime >= endTime)
			{
				if (_currState.wrapMode != WrapMode.PingPong)
				{
					isPlaying = false;
				}
				else
				{
					// A PingPong clip resets its progress and counts again from startScore, so
					// this loop only ends when the coroutine is stopped.
					_progressTime = 0f;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		label.text = string.Format("{0}", endScore);
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Poses ani at one moment of clip name without leaving it playing: play, set the state time,
	/// sample, then stop. A negative time, the default, jumps to the clip's length and so shows the
	/// final pose. Does nothing when ani is null or has no such clip.
	/// </summary>
	public static void InitAnimation(Animation ani, string name, float time = -1f)
	{
		if (ani == null || ani.GetClip(name) == null)
		{
			return;
		}
		ani.Stop();
		ani.Play(name);
		AnimationState _animationState = ani[name];
		if (time < 0f)
		{
			_animationState.time = _animationState.length;
		}
		else
		{
			_animationState.time = time;
		}
		ani.Sample();
		ani.Stop();
	}

	/// <summary>
	/// Applies the pose of _clip at time seconds directly to aniObject.
	/// </summary>
	public static void InitAnimation(GameObject aniObject, AnimationClip _clip, float time = 0f)
	{
		_clip.SampleAnimation(aniObject, time);
	}

	/// <summary>
	/// Fills a ball panel's attack and defense rows from _statinfo and shows the maximum-level
	/// values from the stat table. With _LvUPcheck it also shows the gain to the next level; it
	/// then fills the three skill slots. Gauges are values divided by 100, so an attack of 45 fills
	/// 0.45. Without _LvUPcheck, the gain labels and next gauges are cleared so that an earlier
	/// preview does not remain.
	/// </summary>
	public static void SetBallAbillity(UIBallAbilityListInfo _uiinfo, ReferenceTable.CRefEquipStatLevelGroup _statinfo, ReferenceTable.CRefEquip tableinfo, bool _LvUPcheck = false)
	{
		int GroupID = _statinfo.GroupID;
		int CurLevel = _statinfo.Level;
		int MaxLevel = tableinfo.MaxLevel;
		if (_uiinfo.AttackUI.AbilityObject != null)
		{
			_uiinfo.AttackUI.AbilityObject.SetActive(true);
		}
		if (_uiinfo.DefenseUI.AbilityObject != null)
		{
			_uiinfo.DefenseUI.AbilityObject.SetActive(true);
		}
		if (!_LvUPcheck)
		{
			if (_uiinfo.AttackUI.AddAbility != null)
			{
				_uiinfo.AttackUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.DefenseUI.AddAbility != null)
			{
				_uiinfo.DefenseUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.AttackUI.NextGauge != null)
			{
				_uiinfo.AttackUI.NextGauge.fillAmount = 0f;
			}
			if (_uiinfo.DefenseUI.NextGauge != null)
			{
				_uiinfo.DefenseUI.NextGauge.fillAmount = 0f;
			}
		}
		if (_uiinfo.AttackUI.Name != null)
		{
			_uiinfo.AttackUI.Name.text = "Striking Power";
		}
		if (_uiinfo.DefenseUI.Name != null)
		{
			_uiinfo.DefenseUI.Name.text = "Depensive Power";
		}
		if (_uiinfo.AttackUI.CurrentAbility != null)
		{
			_uiinfo.AttackUI.CurrentAbility.text = string.Format("{0}", _statinfo.Attack);
		}
		if (_uiinfo.DefenseUI.CurrentAbility != null)
		{
			_uiinfo.DefenseUI.CurrentAbility.text = string.Format("{0}", _statinfo.Defense);
		}
		if (_uiinfo.AttackUI.CurrentGauge != null)
		{
			_uiinfo.AttackUI.CurrentGauge.fillAmount = (float)_statinfo.Attack / 100f;
		}
		if (_uiinfo.DefenseUI.CurrentGauge != null)
		{
			_uiinfo.DefenseUI.CurrentGauge.fillAmount = (float)_statinfo.Defense / 100f;
		}
		// If no row exists for the maximum level, the max gauges keep whatever they showed before.
		ReferenceTable.CRefEquipStatLevelGroup _maxstat = DataManager.Instance.GetGolfClubStatData(GroupID, (byte)MaxLevel);
		if (_maxstat != null)
		{
			if (_uiinfo.AttackUI.MaxGauge != null)
			{
				_uiinfo.AttackUI.MaxGauge.fillAmount = (float)_maxstat.Attack / 100f;
			}
			if (_uiinfo.DefenseUI.MaxGauge != null)
			{
				_uiinfo.DefenseUI.MaxGauge.fillAmount = (float)_maxstat.Defense / 100f;
			}
		}
		// Only runs when a higher level exists. A "+N" text appears only when the next level's
		// value is strictly greater: 45 to 50 shows "+5", while an equal value shows nothing.
		if (MaxLevel > CurLevel && _LvUPcheck)
		{
			ReferenceTable.CRefEquipStatLevelGroup _statinfo2 = DataManager.Instance.GetGolfClubStatData(GroupID, (byte)(CurLevel + 1));
			if (_statinfo2 != null)
			{
				if (_uiinfo.AttackUI.AddAbility != null)
				{
					_uiinfo.AttackUI.AddAbility.text = ((_statinfo2.Attack <= _statinfo.Attack) ? string.Empty : string.Format("+{0}", _statinfo2.Attack - _statinfo.Attack));
				}
				if (_uiinfo.DefenseUI.AddAbility != null)
				{
					_uiinfo.DefenseUI.AddAbility.text = ((_statinfo2.Defense <= _statinfo.Defense) ? string.Empty : string.Format("+{0}", _statinfo2.Defense - _statinfo.Defense));
				}
				if (_uiinfo.AttackUI.NextGauge != null)
				{
					_uiinfo.AttackUI.NextGauge.fillAmount = (float)_statinfo2.Attack / 100f;
				}
				if (_uiinfo.DefenseUI.NextGauge != null)
				{
					_uiinfo.DefenseUI.NextGauge.fillAmount = (float)_statinfo2.Defense / 100f;
				}
			}
		}
		// Skill unlocks are judged against the stat row's level.
		SetBallSkillUI(_uiinfo.SkillUI_01, tableinfo.Skill01ID, _statinfo.Level);
		SetBallSkillUI(_uiinfo.SkillUI_02, tableinfo.Skill02ID, _statinfo.Level);
		SetBallSkillUI(_uiinfo.SkillUI_03, tableinfo.Skill03ID, _statinfo.Level);
	}

	/// <summary>
	/// Fills one skill slot. A skill id of -1, or one missing from the skill table, hides the slot.
	/// The icon is full colour once level reaches the first unlock level and is greyed at half
	/// alpha below it. Does nothing at all when the slot has no root object.
	/// </summary>
	public static void SetBallSkillUI(UISkillInfo SkillUI, int skillid, int level)
	{
		if (!(SkillUI.m_Object != null))
		{
			return;
		}
		if (skillid == -1)
		{
			SkillUI.m_Object.SetActive(false);
			return;
		}
		ReferenceTable.CRefEquipSkill _refskill = DataManager.Instance.GetGolfBallSkillData(skillid);
		if (_refskill != null)
		{
			SkillUI.m_Object.SetActive(true);
			if (SkillUI.m_Icon != null)
			{
				SkillUI.m_Icon.spriteName = _refskill.AssetID;
				if (level >= _refskill.SkillUnlockLevel1)
				{
					SkillUI.m_Icon.color = new Color(1f, 1f, 1f);
					SkillUI.m_Icon.alpha = 1f;
				}
				else
				{
					SkillUI.m_Icon.color = new Color(0.5f, 0.5f, 0.5f);
					SkillUI.m_Icon.alpha = 0.5f;
				}
			}
			if (SkillUI.m_Name != null)
			{
				SkillUI.m_Name.text = _refskill.Name;
			}
			UILabel label = null;
			// Defence types write their value to m_Value2 and hide m_Value, and the other listed
			// types do the reverse. Any other effect type leaves label null, so neither value
			// label is written or hidden.
			switch ((CommonDefine.eSkillType)_refskill.SkillEffectType)
			{
			case CommonDefine.eSkillType.BombDefence:
			case CommonDefine.eSkillType.BallDefence:
				label = SkillUI.m_Value2;
				if (SkillUI.m_Value != null)
				{
					SkillUI.m_Value.gameObject.SetActive(false);
				}
				break;
			case CommonDefine.eSkillType.WindResistan:
			case CommonDefine.eSkillType.IncreaseWinningCoin:
			case CommonDefine.eSkillType.ReturnEntryFeeForDefeat:
			case CommonDefine.eSkillType.IncreaseGemInGemChest:
			case CommonDefine.eSkillType.IncreaseTrunTime:
			case CommonDefine.eSkillType.HorizontalSpin:
			case CommonDefine.eSkillType.VerticalSpin:
			case CommonDefine.eSkillType.MorePower:
				label = SkillUI.m_Value;
				if (SkillUI.m_Value2 != null)
				{
					SkillUI.m_Value2.gameObject.SetActive(false);
				}
				break;
			}
			int ValueProb = 0;
			// Picks the highest unlocked tier and falls back to SkillValue1 even below the first
			// unlock level. With unlock levels 1, 5 and 10, a level 7 ball gets SkillValue2.
			ValueProb = ((level < _refskill.SkillUnlockLevel3) ? ((level >= _refskill.SkillUnlockLevel2) ? _refskill.SkillValue2 : _refskill.SkillValue1) : _refskill.SkillValue3);
			if (SkillUI.m_InfoText != null)
			{
				// Description is used as a format string, with the chosen value as {0}.
				SkillUI.m_InfoText.text = string.Format(_refskill.Description, ValueProb);
			}
			if (label != null)
			{
				// IsPercent 1 adds a percent sign for any type. Otherwise the suffix depends on
				// the type: IncreaseTrunTime with 2500 shows "2s" because integer division by 1000
				// drops the remainder. Types not listed in the switch leave the label text
				// unchanged.
				if (_refskill.IsPercent == 1)
				{
					label.text = string.Format("{0}%", ValueProb);
				}
				else
				{
					switch ((CommonDefine.eSkillType)_refskill.SkillEffectType)
					{
					case CommonDefine.eSkillType.BombDefence:
					case CommonDefine.eSkillType.BallDefence:
						label.text = string.Format("{0}", ValueProb);
						break;
					case CommonDefine.eSkillType.IncreaseTrunTime:
						label.text = string.Format("{0}s", ValueProb / 1000);
						break;
					case CommonDefine.eSkillType.HorizontalSpin:
					case CommonDefine.eSkillType.VerticalSpin:
						label.text = string.Format("+{0}", ValueProb);
						break;
					}
				}
			}
			if (SkillUI.m_UnLockLv != null)
			{
				// Always shows the first unlock level, whichever tier is currently active.
				SkillUI.m_UnLockLv.text = string.Format("Lv.{0}", _refskill.SkillUnlockLevel1);
			}
		}
		else
		{
			SkillUI.m_Object.SetActive(false);
		}
	}

	/// <summary>
	/// Same pattern as SetBallAbillity for six club stats: current values, values at _MaxLv, and
	/// with _LvUPcheck the gain to level CurLevel+1. Gauges use different scales: guide line and
	/// luck over 100, power over the club type's display maximum, and both spins over 6. Returns at
	/// once when either argument is null.
	/// </summary>
	public static void SetAbillity(UIAbilityListInfo _uiinfo, CommonDefine.ClubTypes _type, ReferenceTable.CRefEquipStatLevelGroup _statinfo, int _MaxLv, bool _LvUPcheck = false)
	{
		if (_uiinfo == null || _statinfo == null)
		{
			return;
		}
		int GroupID = _statinfo.GroupID;
		int CurLevel = _statinfo.Level;
		int _MaxStatValue = 100;
		// The power gauges divide by this per-club-type maximum instead of 100.
		_MaxStatValue = DataManager.Instance.GeMaxDisplayValue(_type);
		if (_uiinfo.LineUI.AbilityObject != null)
		{
			_uiinfo.LineUI.AbilityObject.SetActive(true);
		}
		if (_uiinfo.PowerUI.AbilityObject != null)
		{
			_uiinfo.PowerUI.AbilityObject.SetActive(true);
		}
		if (_uiinfo.LuckUI.AbilityObject != null)
		{
			_uiinfo.LuckUI.AbilityObject.SetActive(true);
		}
		if (_uiinfo.TopSpinUI.AbilityObject != null)
		{
			_uiinfo.TopSpinUI.AbilityObject.SetActive(true);
		}
		if (_uiinfo.LeftSpinUI.AbilityObject != null)
		{
			_uiinfo.LeftSpinUI.AbilityObject.SetActive(true);
		}
		if (_uiinfo.SensitivityUI.AbilityObject != null)
		{
			_uiinfo.SensitivityUI.AbilityObject.SetActive(true);
		}
		if (!_LvUPcheck)
		{
			if (_uiinfo.LineUI.AddAbility != null)
			{
				_uiinfo.LineUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.PowerUI.AddAbility != null)
			{
				_uiinfo.PowerUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.LuckUI.AddAbility != null)
			{
				_uiinfo.LuckUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.TopSpinUI.AddAbility != null)
			{
				_uiinfo.TopSpinUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.LeftSpinUI.AddAbility != null)
			{
				_uiinfo.LeftSpinUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.SensitivityUI.AddAbility != null)
			{
				_uiinfo.SensitivityUI.AddAbility.text = string.Empty;
			}
			if (_uiinfo.LineUI.NextGauge != null)
			{
				_uiinfo.LineUI.NextGauge.fillAmount = 0f;
			}
			if (_uiinfo.PowerUI.NextGauge != null)
			{
				_uiinfo.PowerUI.NextGauge.fillAmount = 0f;
			}
			if (_uiinfo.LuckUI.NextGauge != null)
			{
				_uiinfo.LuckUI.NextGauge.fillAmount = 0f;
			}
			if (_uiinfo.TopSpinUI.NextGauge != null)
			{
				_uiinfo.TopSpinUI.NextGauge.fillAmount = 0f;
			}
			if (_uiinfo.LeftSpinUI.NextGauge != null)
			{
				_uiinfo.LeftSpinUI.NextGauge.fillAmount = 0f;
			}
			if (_uiinfo.SensitivityUI.NextGauge != null)
			{
				_uiinfo.SensitivityUI.NextGauge.fillAmount = 0f;
			}
		}
		if (_uiinfo.LineUI.CurrentAbility != null)
		{
			_uiinfo.LineUI.CurrentAbility.text = string.Format("{0}", _statinfo.GuideLineValue);
		}
		if (_uiinfo.PowerUI.CurrentAbility != null)
		{
			_uiinfo.PowerUI.CurrentAbility.text = string.Format("{0}", _statinfo.Power);
		}
		if (_uiinfo.LuckUI.CurrentAbility != null)
		{
			// The luck row shows the Jump stat, and the left-spin row below shows DownSpin.
			_uiinfo.LuckUI.CurrentAbility.text = string.Format("{0}", _statinfo.Jump);
		}
		if (_uiinfo.TopSpinUI.CurrentAbility != null)
		{
			_uiinfo.TopSpinUI.CurrentAbility.text = string.Format("{0}", _statinfo.TopSpin);
		}
		if (_uiinfo.LeftSpinUI.CurrentAbility != null)
		{
			_uiinfo.LeftSpinUI.CurrentAbility.text = string.Format("{0}", _statinfo.DownSpin);
		}
		if (_uiinfo.SensitivityUI.CurrentAbility != null)
		{
			// Sensitivity is shown inverted: a stored 30 displays 70 and fills its gauge to 0.7.
			_uiinfo.SensitivityUI.CurrentAbility.text = string.Format("{0}", 100 - _statinfo.Sensitivity);
		}
		if (_uiinfo.LineUI.CurrentGauge != null)
		{
			_uiinfo.LineUI.CurrentGauge.fillAmount = (float)_statinfo.GuideLineValue / 100f;
		}
		if (_uiinfo.PowerUI.CurrentGauge != null)
		{
			_uiinfo.PowerUI.CurrentGauge.fillAmount = (float)_statinfo.Power / (float)_MaxStatValue;
		}
		if (_uiinfo.LuckUI.CurrentGauge != null)
		{
			_uiinfo.LuckUI.CurrentGauge.fillAmount = (float)_statinfo.Jump / 100f;
		}
		if (_uiinfo.TopSpinUI.CurrentGauge != null)
		{
			_uiinfo.TopSpinUI.CurrentGauge.fillAmount = (float)_statinfo.TopSpin / 6f;
		}
		if (_uiinfo.LeftSpinUI.CurrentGauge != null)
		{
			_uiinfo.LeftSpinUI.CurrentGauge.fillAmount = (float)_statinfo.DownSpin / 6f;
		}
		if (_uiinfo.SensitivityUI.CurrentGauge != null)
		{
			_uiinfo.SensitivityUI.CurrentGauge.fillAmount = (float)(0 - _statinfo.Sensitivity + 100) / 100f;
		}
		ReferenceTable.CRefEquipStatLevelGroup _statinfo2 = DataManager.Instance.GetGolfClubStatData(GroupID, (byte)_MaxLv);
		if (_statinfo2 != null)
		{
			if (_uiinfo.LineUI.MaxGauge != null)
			{
				_uiinfo.LineUI.MaxGauge.fillAmount = (float)_statinfo2.GuideLineValue / 100f;
			}
			if (_uiinfo.PowerUI.MaxGauge != null)
			{
				_uiinfo.PowerUI.MaxGauge.fillAmount = (float)_statinfo2.Power / (float)_MaxStatValue;
			}
			if (_uiinfo.LuckUI.MaxGauge != null)
			{
				_uiinfo.LuckUI.MaxGauge.fillAmount = (float)_statinfo2.Jump / 100f;
			}
			if (_uiinfo.TopSpinUI.MaxGauge != null)
			{
				_uiinfo.TopSpinUI.MaxGauge.fillAmount = (float)_statinfo2.TopSpin / 6f;
			}
			if (_uiinfo.LeftSpinUI.MaxGauge != null)
			{
				_uiinfo.LeftSpinUI.MaxGauge.fillAmount = (float)_statinfo2.DownSpin / 6f;
			}
			if (_uiinfo.SensitivityUI.MaxGauge != null)
			{
				_uiinfo.SensitivityUI.MaxGauge.fillAmount = (float)(0 - _statinfo2.Sensitivity + 100) / 100f;
			}
		}
		// Nothing more to do at the maximum level or without a preview. In the first case,
		// next-level widgets keep their values from an earlier call.
		if (_MaxLv <= CurLevel || !_LvUPcheck)
		{
			return;
		}
		ReferenceTable.CRefEquipStatLevelGroup _statinfo3 = DataManager.Instance.GetGolfClubStatData(GroupID, (byte)(CurLevel + 1));
		if (_statinfo3 != null)
		{
			if (_uiinfo.LineUI.AddAbility != null)
			{
				_uiinfo.LineUI.AddAbility.text = ((_statinfo3.GuideLineValue <= _statinfo.GuideLineValue) ? string.Empty : string.Format("+{0}", _statinfo3.GuideLineValue - _statinfo.GuideLineValue));
			}
			if (_uiinfo.PowerUI.AddAbility != null)
			{
				_uiinfo.PowerUI.AddAbility.text = ((_statinfo3.Power <= _statinfo.Power) ? string.Empty : string.Format("+{0}", _statinfo3.Power - _statinfo.Power));
			}
			if (_uiinfo.LuckUI.AddAbility != null)
			{
				_uiinfo.LuckUI.AddAbility.text = ((_statinfo3.Jump <= _statinfo.Jump) ? string.Empty : string.Format("+{0}", _statinfo3.Jump - _statinfo.Jump));
			}
			if (_uiinfo.TopSpinUI.AddAbility != null)
			{
				_uiinfo.TopSpinUI.AddAbility.text = ((_statinfo3.TopSpin <= _statinfo.TopSpin) ? string.Empty : string.Format("+{0}", _statinfo3.TopSpin - _statinfo.TopSpin));
			}
			if (_uiinfo.LeftSpinUI.AddAbility != null)
			{
				_uiinfo.LeftSpinUI.AddAbility.text = ((_statinfo3.DownSpin <= _statinfo.DownSpin) ? string.Empty : string.Format("+{0}", _statinfo3.DownSpin - _statinfo.DownSpin));
			}
			if (_uiinfo.SensitivityUI.AddAbility != null)
			{
				// The gain compares inverted values, so stored sensitivity dropping from 30 to 25
				// shows "+5".
				_uiinfo.SensitivityUI.AddAbility.text = ((0 - _statinfo3.Sensitivity + 100 <= 0 - _statinfo.Sensitivity + 100) ? string.Empty : string.Format("+{0}", 0 - _statinfo3.Sensitivity + 100 - (0 - _statinfo.Sensitivity + 100)));
			}
			if (_uiinfo.LineUI.NextGauge != null)
			{
				_uiinfo.LineUI.NextGauge.fillAmount = (float)_statinfo3.GuideLineValue / 100f;
			}
			if (_uiinfo.PowerUI.NextGauge != null)
			{
				_uiinfo.PowerUI.NextGauge.fillAmount = (float)_statinfo3.Power / (float)_MaxStatValue;
			}
			if (_uiinfo.LuckUI.NextGauge != null)
			{
				_uiinfo.LuckUI.NextGauge.fillAmount = (float)_statinfo3.Jump / 100f;
			}
			if (_uiinfo.TopSpinUI.NextGauge != null)
			{
				_uiinfo.TopSpinUI.NextGauge.fillAmount = (float)_statinfo3.TopSpin / 6f;
			}
			if (_uiinfo.LeftSpinUI.NextGauge != null)
			{
				_uiinfo.LeftSpinUI.NextGauge.fillAmount = (float)_statinfo3.DownSpin / 6f;
			}
			if (_uiinfo.SensitivityUI.NextGauge != null)
			{
				_uiinfo.SensitivityUI.NextGauge.fillAmount = (float)(0 - _statinfo3.Sensitivity + 100) / 100f;
			}
		}
	}

	/// <summary>
	/// Maps the ball's lie to the club used there; any state not listed gives ClubTypes.None.
	/// </summary>
	public static CommonDefine.ClubTypes StageTypeToClubType(EBallState _type)
	{
		CommonDefine.ClubTypes _clubType = CommonDefine.ClubTypes.None;
		switch (_type)
		{
		case EBallState.Tee:
			_clubType = CommonDefine.ClubTypes.Driver;
			break;
		case EBallState.FairWay:
			_clubType = CommonDefine.ClubTypes.Iron;
			break;
		case EBallState.Bunker:
			_clubType = CommonDefine.ClubTypes.Wedge;
			break;
		case EBallState.Green:
			_clubType = CommonDefine.ClubTypes.Putter;
			break;
		}
		return _clubType;
	}

	/// <summary>
	/// Abbreviates with at most one decimal, since # digits drop a zero fraction: 1500 gives
	/// "1.5K", 2000000 gives "2M" and 999 gives "999". Negative numbers fall through to plain
	/// ToString, and the division goes through float.
	/// </summary>
	public static string NumToString(long num)
	{
		string _string = string.Empty;
		if (num >= 1000000000)
		{
			_string = string.Format("{0:#.#}B", (float)num / 1E+09f);
		}
		else if (num >= 1000000)
		{
			_string = string.Format("{0:#.#}M", (float)num / 1000000f);
		}
		else if (num >= 1000)
		{
			_string = string.Format("{0:#.#}K", (float)num / 1000f);
		}
		else
		{
			_string = num.ToString();
		}
		return _string;
	}

	/// <summary>
	/// Coin and cash have large and small sprite names. A chest gets its table icon id plus "Small"
	/// only when _isSmall is false and the chest is found. Every other case, including a small
	/// chest, returns an empty string.
	/// </summary>
	public static string GetRankRewarIcon(int _type, int _id = 0, bool _isSmall = false)
	{
		EItemType _rewardType = (EItemType)_type;
		string _iconname = string.Empty;
		switch (_rewardType)
		{
		case EItemType.Coin:
			_iconname = ((!_isSmall) ? "IconCoinReward" : "IconCoinSmall");
			break;
		case EItemType.Cash:
			_iconname = ((!_isSmall) ? "IconCashReward" : "IconCashSmall");
			break;
		case EItemType.Chest:
			if (!_isSmall)
			{
				ReferenceTable.CRefTreasureChest _refchest = DataManager.Instance.GetChestConfig(_id);
				if (_refchest != null)
				{
					_iconname = _refchest.ChestIconID + "Small";
				}
			}
			break;
		}
		return _iconname;
	}
}
