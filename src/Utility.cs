/*
 * Static helpers shared across the game: transform parenting and lookup, hex and Unix-time
 * conversions, device-bound TripleDES and XOR text ciphers, fixed-point packing of floats,
 * null-safe delegate calls, prefab instantiation, a realtime animation driver, angle math and a
 * table-driven random stream. The random stream is the only shared state. m_RandomIndex is a
 * cursor into DataManager's random table; InitRandomIndex or SetRandomIndex sets it, and every
 * RandomRange call advances it, so the order of those calls decides which values each caller gets.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;


public static class Utility
{
    private const int c_KEY_SIZE = 24;
	/// <summary>
	/// SetRandomIndex and GetRandomValue keep it between 0 and the table count minus one, or at 0
	/// when the table is empty.
	/// </summary>
	private static int	m_RandomIndex = 0; 



	//孥訷袱獗阤
	public static void SetParentSaveChildLocalTranform(Transform parent, Transform child)
	{ 
        // Assigning parent keeps the world pose and rewrites the local values, so the old local
        // position, scale and rotation are saved and reapplied afterwards.
        Vector3 localPosition = child.localPosition;
        Vector3 localScale = child.localScale;
        Quaternion localRotation = child.localRotation;
		
		child.parent = parent;
		child.localPosition = localPosition;
		child.localScale = localScale;
		child.localRotation = localRotation;
	}

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        // Checks go itself first, then walks up the parents; it returns null when nothing on the
        // chain has a T.
        if (go == null) return default(T);
        Component comp = go.GetComponent<T>();

        if (comp == null)
        {
            Transform t = go.transform.parent;

            while (t != null && comp == null)
			{
				comp = t.gameObject.GetComponent<T>();
				t = t.parent;
			}
        }
        return (T)comp;
    }
	//byte[漱]違翋徹
	public static byte[] ToByteArray(string str)
	{ 
        byte[] retArray = System.Text.Encoding.UTF8.GetBytes(str);
        return retArray; 
    }
	//string倛違翋徹
	public static string ToString(byte[] byteArray)
	{
        string str = System.Text.Encoding.UTF8.GetString(byteArray);
        return str;
    }

    //int 笭0xefedfdfa富 string倛徹
	public static string ToHexString(int intValue)
	{
        // Lowercase hex with no prefix: 255 gives "ff", and -1 prints its two's-complement bits as
        // "ffffffff".
        string hexString = intValue.ToString("x");
        return hexString;
    }

    //uint 笭0x12345665富 string倛徹
    public static string ToHexString(uint uintValue)
    {
        string hexString = uintValue.ToString("x");
        return hexString;
    }

    //0x富 菅疏 ч遙 int蛁極徹
	public static int ToInt(string hexString)
	{
        // Every "0x" is stripped, but "0X" is not, so that form makes the parse throw
        // FormatException. HexNumber reads the digits as raw bits, so "ffffffff" gives -1.
        string cleanString = DeleteHexPrefix(hexString);
        int number = int.Parse(cleanString, System.Globalization.NumberStyles.HexNumber);
        return number; 
    }

    //0x富 菅疏 ч遙 uint蛁極徹
    public static uint ToUInt(string hexString)
    {
        string cleanString = DeleteHexPrefix(hexString);
        // Unsigned form: "ffffffff" gives 4294967295, and more than eight digits throws
        // OverflowException.
        uint number = uint.Parse(cleanString, System.Globalization.NumberStyles.HexNumber);
        return number; 
    }

    //UnixTimeStamp蛁O DateTime潛腦唬0xefedfdfa富 string倛徹
	public static DateTime ToDateTime(double unixTimeStamp)
     { 
              // Seconds are added to the Unix epoch with Kind Unspecified, and fractions of a
              // second are kept.
              return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(unixTimeStamp);
     } 

    // UnixTimeStamp噙肬int笭 斕≠戙諉积霡薯掖佃諉.
    public static DateTime ToDateTime(long unixTimeStamp)
    {
        return ToDateTime(Convert.ToDouble(unixTimeStamp));
    }
	 
	// DateTime潛腦唬 UnixTimeStamp潛腦 璸衶攢O.
	public static int ToUtcTime(DateTime time)
     { 
       DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
       // ToUniversalTime treats an Unspecified or Local time as local before the epoch difference,
       // and the int cast drops fractions of a second.
       DateTime utcTime = time.ToUniversalTime(); 
       TimeSpan ts = utcTime - dt; 
         return (int)ts.TotalSeconds; 
     }  

    public static int DayCount()
    {
		DateTime firstTime = new DateTime(1970,1,1,0,0,0,0);
		// DateTime.Now is local time, so the count follows the local clock; partial days are
		// truncated.
		DateTime secTime = DateTime.Now;

		TimeSpan tSpan = secTime - firstTime;

		return (int)tSpan.TotalDays ;
    }

	//⻌崬UtcTimeCurrentTime
    public static int CurrentUtcTime()
     {
        return ToUtcTime(DateTime.Now);  
    } 

    //0x24563477富 菅疏 ч遙 倛違翋徹
    private static string DeleteHexPrefix(string hexString)
    {
        return hexString.Replace("0x", string.Empty);
    }

    //紐삯倛썶絶瘤琅반氯
    public static byte[] EncryptTextToMemory(string Data, byte[] key)
    {
        try
        {
            MemoryStream mStream = new MemoryStream();

            // TripleDES with the device-derived key from GetKey. The key parameter serves as the
            // initialization vector, not the key.
            CryptoStream cStream = new CryptoStream(mStream,
            new TripleDESCryptoServiceProvider().CreateEncryptor(GetKey(), key),
            CryptoStreamMode.Write);

            byte[] toEncrypt = ToByteArray(Data);

            cStream.Write(toEncrypt, 0, toEncrypt.Length);
            // FlushFinalBlock writes the padded last block, which ToArray would otherwise miss.
            cStream.FlushFinalBlock();

            byte[] ret = mStream.ToArray();
            cStream.Close();
            mStream.Close();

            return ret;
        }
        catch (CryptographicException)
        {
            // Only cryptographic failures return null; other exceptions reach the caller.
            return null;
        }
    }

    //紐삯倛썶絶瘤썭뢵반氯
    public static string DecryptTextFromMemory(byte[] Data, byte[] key)
    {
        try
        {
            MemoryStream msDecrypt = new MemoryStream(Data);
            CryptoStream csDecrypt = new CryptoStream(msDecrypt,
            new TripleDESCryptoServiceProvider().CreateDecryptor(GetKey(), key), CryptoStreamMode.Read);
            StreamReader srDecrypt = new StreamReader(csDecrypt);
            return srDecrypt.ReadToEnd();
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    //極省 Key (DeviceUniqueIdentifier褒 紐삯倛썶絶瘤杰瘤)
    private static byte[] GetKey()
    {
        // Repeats the identifier's characters to fill 24 bytes; a 10-character id gives characters
        // 0-9, 0-9 and 0-3. An empty id throws DivideByZeroException at the modulo, and a
        // character above 255 makes Convert.ToByte throw OverflowException.
        char[] CharArray = SystemInfo.deviceUniqueIdentifier.ToCharArray();
        byte[] retArray = new byte[c_KEY_SIZE];
        for (int i = 0; i < c_KEY_SIZE; i++)
        {
            retArray[i] = Convert.ToByte(CharArray[i % CharArray.Length]);
        }
        return retArray;
    }

    //XOR紐삯 (Single Byte XOR Cipher)
    public static string XOR_EncryptDecrypt(string str, uint key)
    {
        char[] CharArray = str.ToCharArray();
        for (int i = 0; i < CharArray.Length; i++)
        {
            // The char cast keeps 16 bits, so only the key's low 16 bits matter. Running the
            // output through again with the same key restores the input.
            CharArray[i] = (char)(CharArray[i] ^ key);
        }
        return new string(CharArray);
    }

    //Vector3
    public static bool V3Equal(Vector3 a, Vector3 b)
    {
        // A squared-distance bound of 0.0001 means the vectors count as equal when less than 0.01
        // apart.
        return Vector3.SqrMagnitude(a - b) < 0.0001f;
    }

    public static Vector3 VectorToPoint2(Vector3 v)
    {
        v.x = FloatToPoint2(v.x);
        v.y = FloatToPoint2(v.y);
        v.z = FloatToPoint2(v.z);

        return v;
    }

    public static Vector3 VectorToNoPoint(Vector3 v)
    {
        v.x = FloatToNoPoint(v.x);
        v.y = FloatToNoPoint(v.y);
        v.z = FloatToNoPoint(v.z);

        return v;
    }

    public static float FloatToPoint2( float f )
    {
        // 1.234 becomes 123.4, rounds to 123 and returns 1.23. Mathf.RoundToInt rounds exact
        // halves to the even integer.
        int cost = Mathf.RoundToInt(f * 100f);

        return ( cost / 100f );
    }

    public static float FloatToNoPoint(float f)
    {
        int cost = Mathf.RoundToInt(f);

        return (cost);
    }

    public static short FloatToShortPoint1(float f)
    {
        return (short)Mathf.RoundToInt(f * 10);
    }

    public static short FloatToShort(float f)
    {
        // Stores hundredths, so 1.234 gives 123. Beyond about ±327.67 the short cast wraps, and
        // ShortToFloat reverses the packing.
        return (short)Mathf.RoundToInt(f * 100);
    }

    public static float ShortToFloat(short s)
    {
        return s / 100f;
    }

    public static float ShortToFloatPoint1(short s)
    {
        return s / 10f;
    }

    public static short FloatToShotNoPoint(float f)
    {
		// Truncates toward zero, so 2.7 gives 2 and -2.7 gives -2, unlike the rounding helpers.
		return (short)f;
    }

    public static float ShortToFloatNoPoint(short s)
    {
        return s;
    }

    public static float IntToFloat(int n)
    {
        return n / 100f;
    }

    public static int FloatToInt(float f)
    {
        return Mathf.RoundToInt(f * 100);
    }

    public static float IntToFloat4(int n)
    {
        return n / 10000f;
    }

    public static int FloatToInt4(float f)
    {
        // Keeps four decimals: 0.12346 gives 1235, and IntToFloat4 turns that into 0.1235.
        return Mathf.RoundToInt(f * 10000);
    }

    public static Vector3 ServerPostoVector3(CPosition pos)
	{
		return new Vector3(pos.f32X, pos.f32Y, pos.f32Z);
	}

	public static Vector3 ServerRottoVector3(CRotation rot)
	{
		return new Vector3(rot.f32X, rot.f32Y, rot.f32Z);
	}

	public static void Vector3toServerPos(Vector3 pos, ref CPosition serverPos)
	{
		serverPos.f32X = pos.x;
		serverPos.f32Y = pos.y;
		serverPos.f32Z = pos.z;
	}

	public static void Vector3toServerRot(Vector3 rot, ref CRotation serverRot)
	{
		serverRot.f32X = rot.x;
		serverRot.f32Y = rot.y;
		serverRot.f32Z = rot.z;
	}


    //逹 丬쀕 컴퍼鑒노
    public static T[] FindCompomentAll<T>() where T : Component
    {
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets. The Contains check
        // drops repeats that occur when one GameObject holds several T.
        T[] allFind = Resources.FindObjectsOfTypeAll(typeof(T)) as T[];
        List<T> listChk = new List<T>();

        foreach (T t in allFind)
        {
            T[] arrT = t.gameObject.GetComponents<T>();

            if (null != arrT && arrT.Length > 0)
            {
                foreach (T item in arrT)
                {
                    if (!listChk.Contains(item))
                    {
                        listChk.Add(item);
                    }
                }
            }
        }

        return listChk.ToArray();
    }
    public static long Max(long a, long b) { return a > b ? a : b; }
    public static long Min(long a, long b) { return a < b ? a : b; }
    
    /// <summary>
    /// Runs the delegate only when it is not null; as an extension method it can be called directly
    /// on an unassigned Action.
    /// </summary>
    public static void SafeInvoke(this System.Action action)
    {
        if (action != null)
        {
            action();
        }
    }
    public static void SafeInvoke<T>(this System.Action<T> action, T t)
    {
        if (action != null)
        {
            action(t);
        }
    }
    public static void SafeInvoke<T1, T2>(this System.Action<T1, T2> action, T1 t1, T2 t2)
    {
        if (action != null)
        {
            action(t1, t2);
        }
    }
    public static void SafeInvoke<T1, T2, T3>(this System.Action<T1, T2, T3> action, T1 t1, T2 t2, T3 t3)
    {
        if (action != null)
        {
            action(t1, t2, t3);
        }
    }
    public static void SafeInvoke<T1, T2, T3, T4>(this System.Action<T1, T2, T3, T4> action, T1 t1, T2 t2, T3 t3, T4 t4)
    {
        if (action != null)
        {
            action(t1, t2, t3, t4);
        }
    }

	public static GameObject InstantiatePanel(string path, Transform parent, Vector3 pos)
	{
		// Returns null when nothing exists at the Resources path. The copy comes back inactive, at
		// pos in parent-local space with unit scale.
		UnityEngine.Object objOrg = Resources.Load(path);

		if (objOrg == null)
		{
			return null;
		}

		GameObject objCopy = (GameObject)UnityEngine.Object.Instantiate(objOrg);
		objCopy.transform.parent = parent;
		objCopy.transform.localPosition = pos;
		objCopy.transform.localScale = Vector3.one;
		objCopy.SetActive(false);

		return objCopy;
	}

	public static GameObject InstantiateGameObject(UnityEngine.Object tfOrg, Transform parent, Vector3 vtPos)
	{
		// tfOrg must be a GameObject or the cast throws. Unlike InstantiatePanel, the copy is
		// active.
		GameObject goCopy = (GameObject)UnityEngine.Object.Instantiate(tfOrg);

		if ( null != goCopy )
		{
			goCopy.SetActive(true);
			goCopy.transform.parent = parent;
			goCopy.transform.localPosition = vtPos;
			goCopy.transform.localScale = Vector3.one;
		}

		return goCopy;
	}

	public static System.TimeSpan DeltaTime(long lFirstTime, long lSecondTime)
	{
		// Both values must be DateTime.ToBinary encodings; the span is negative when the second is
		// earlier.
		System.DateTime FirstTime	= System.DateTime.FromBinary(lFirstTime);
		System.DateTime SecondTime	= System.DateTime.FromBinary(lSecondTime);

		System.TimeSpan SubTime = SecondTime - FirstTime;
			
		return SubTime;
	}

    //旼()Transform 樞 윅 UILabel 멧 font 썭 swicth 
    public static void LabelFontChange(Transform parent)
    {
        if (null == parent) { return; }
        if (null == NGUILocalizationManager.instance.arrUiFont) { return; }
        if (NGUILocalizationManager.instance.arrUiFont.Length <= 0) { return; }


        UILabel[] arrUILabel = parent.GetComponentsInChildren<UILabel>();

        if (null != arrUILabel && arrUILabel.Length > 0)
        {
            string fontLabelName = string.Empty;
            UIFont[] allUiFontList = NGUILocalizationManager.instance.arrUiFont;

            Dictionary<string, UIFont> chkDic = new Dictionary<string, UIFont>();


            for (int i = 0; i < arrUILabel.Length; ++i)
            {
                if (null == arrUILabel[i] || null == arrUILabel[i].bitmapFont) { continue; }

                fontLabelName = arrUILabel[i].bitmapFont.name;

                // Matched fonts are cached by name, so later labels with the same font skip the
                // search. Unmatched names are not cached and are searched again, and such labels
                // keep their font.
                if (chkDic.ContainsKey(fontLabelName))
                {
                    arrUILabel[i].bitmapFont = chkDic[fontLabelName];
                }
                else
                {
                    for (int j = 0; j < allUiFontList.Length; j++)
                    {
                        if (null == allUiFontList[j]) { continue; }

                        if (fontLabelName.Equals(allUiFontList[j].name))
                        {
                            arrUILabel[i].bitmapFont = allUiFontList[j];
                            chkDic.Add(fontLabelName, allUiFontList[j]);

                            break;
                        }
                    }
                }
            }
        }
    }

	
	/// <summary>
	/// 봦몸오꼬홍애
	/// </summary>
	/// <returns>The create game object.</returns>
	/// <param name="name">Name.</param>
	public static T EditmodeCreateGameObject<T>(string name) where T : Component
    {
        var go = new GameObject(string.Format("Editmode_{0}", name));
        return go.AddComponent<T>();
    }
	
	/// <summary>
	/// burul꼇땡
	/// </summary>
	/// <returns>The animation play.</returns>
	/// <param name="ani">Ani.</param>
	/// <param name="clipName">Clip name.</param>
	/// <param name="onComplete">On complete.</param>
	public static IEnumerator  AnimationPlay(Animation ani,  string clipName , System.Action onComplete , float endTime = -1.0f)
    {
        // With no Animation or no clip of that name, onComplete runs at once and nothing plays.
        if (ani == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            yield break;
        }

        AnimationClip clip = ani.GetClip(clipName);
        if (clip == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            yield break;
        }
        AnimationState _currState = ani[clipName];

        Boolean isPlaying = true;
        float _progressTime = 0f;
        float _timeAtLastFrame = 0f;
        float _timeAtCurrentFrame = 0f;
        float deltaTime = 0f;
        float _startTime = 0.0f;
		

        AnimationEvent[] events = clip.events;
        // Playback is stepped by hand from realtimeSinceStartup, so it advances even when
        // Time.timeScale is zero.
        ani.Stop();
        ani.Play(clipName);

        _startTime = Time.realtimeSinceStartup;
        _timeAtLastFrame = Time.realtimeSinceStartup;
        while (isPlaying)
        {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            // A positive endTime stops after that many real seconds; the default -1 runs the clip
            // to its end.
            if (endTime > 0.0f && _timeAtCurrentFrame - _startTime >= endTime)
            {
                break;
            }
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
            _progressTime += deltaTime;

            // 0.5 s into a 2 s clip sets normalizedTime to 0.25, and Sample applies that pose.
            _currState.normalizedTime = _progressTime / _currState.length;

            ani.Sample();


            if (events != null)
            {
                for (int i = 0; i < events.Length; ++i)
                {
                    if (events[i] == null)
                    {
                        continue;
                    }
                    // Each event fires once, by SendMessage to the Animation's GameObject, when
                    // the state time passes it. Nulling the entry stops it firing again after a
                    // loop restart.
                    if (_currState.time >= events[i].time)
                    {
						ani.SendMessage(events[i].functionName, SendMessageOptions.DontRequireReceiver);
                        events[i] = null;
                    }
                }

            }

            // A looping clip resets progress and only endTime can stop it.
            if (_progressTime >= _currState.length)
            {
                if (_currState.wrapMode != WrapMode.Loop)
                {
                    isPlaying = false;
                }
                else
                {
                    _progressTime = 0.0f;
                }
            }

            yield return new WaitForEndOfFrame();


        }
		// One extra frame passes before onComplete, which also runs after an endTime stop.
		yield return null;
        if (onComplete != null)
        {
            onComplete();
        }
    }
	
	/// <summary>
	/// 맏잀굇 1-3.0
	/// </summary>
	/// <returns>The ball stat value.</returns>
	/// <param name="value">Value.</param>
	public static float GetBallStatValue(float value)
    {
        // 1 + 2% per point, clamped to 1..3: 50 gives 2.0, 100 or more gives 3.0, and negatives
        // give 1.0.
        value = 1.0f + value * 0.02f;
        if (value < 1.0f)
        {
            value = 1.0f;
        }
        else if (value > 3.0f)
        {
            value = 3.0f;
        }
        return value;
    }
	
	/// <summary>
	/// 셕炬실똑섬橄
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="fwd">Fwd.</param>
	/// <param name="targetDir">Target dir.</param>
	public static float CalculateAngle(Vector3 fwd, Vector3 targetDir)
    {
        // Vector3.Angle gives 0..180 on either side, and left-side targets become 360 minus it.
        // Forward (0,0,1) and target (-1,0,0) give 90, then 270; a near-360 result folds back to
        // near 0.
        float angle = Vector3.Angle(fwd, targetDir);

        if (AngleDir(fwd, targetDir, Vector3.up) == -1)
        {
            angle = 360.0f - angle;
            if (angle > 359.9999f)
            {
                angle -= 360;
            }
        }

        return angle;
    }
	
	/// <summary>
	/// 궐콘櫓谿젯훅⻌
	/// </summary>
	/// <returns>The dir.</returns>
	/// <param name="fwd">Fwd.</param>
	/// <param name="targetDir">Target dir.</param>
	/// <param name="up">Up.</param>
	public static int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        // The sign of the cross product along up gives the side. For forward (0,0,1), target
        // (1,0,0) gives 1, (-1,0,0) gives -1, and parallel vectors give 0.
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0f)
        {
            return 1;
        }
        else if (dir < 0.0f)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

	/// <summary>
	/// 鬼桿목昑땡데
	/// </summary>
	/// <returns>The random index.</returns>
	public static int GetRandomIndex()
	{
		return m_RandomIndex;
	}

	/// <summary>
	/// 놓迦뺏鬼桿목昑땡데
	/// </summary>
	/// <param name="pidcombine">Pidcombine.</param>
	public static void InitRandomIndex(long pidcombine)
	{
		// 1234 with 100 entries starts the cursor at 34. A negative pidcombine leaves a negative
		// remainder, which SetRandomIndex turns into 0.
		int randomCount = DataManager.Instance.GetRandomCount();
		if (randomCount > 0)
		{
			SetRandomIndex((int)(pidcombine % DataManager.Instance.GetRandomCount()));
		}
		else
		{
			SetRandomIndex(0);
		}
	}
	
	/// <summary>
	/// 혤혀뺏鬼桿목昑땡데
	/// </summary>
	/// <param name="index">Index.</param>
	public static void SetRandomIndex(int index)
	{
		// An out-of-range index, or any index when the table is empty, resets the cursor to 0.
		if (index < 0 || index >= DataManager.Instance.GetRandomCount())
		{
			m_RandomIndex = 0;
		}
		else
		{
			m_RandomIndex = index;
		}
	}
	
	/// <summary>
	/// 혤혀觸건돨YzhingValue
	/// </summary>
	/// <returns>The random range.</returns>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static float RandomRange(float min, float max)
	{
		// A table value of 0.5 with 2 and 6 gives 4; the result is floored at min only.
		float value = GetRandomValue();
        value = value * (max - min) + min;
        return Mathf.Max(value, min);
	}

	
	/// <summary>
	/// 혤혀觸건돨YzhingValue
	/// </summary>
	/// <returns>The random range.</returns>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static int RandomRange(int min, int max)
	{
		float value = GetRandomValue();
		// Scaled over max-min-1 and then rounded: 0.25 with 0 and 100 gives 24.75, then 25, and a
		// table value of 1 gives max-1.
		value = value * (max - min - 1) + min;
		return Mathf.Max(Mathf.RoundToInt(value), min);
	}
	
	/// <summary>
	/// 혤혀YzhingValue
	/// </summary>
	/// <returns>The random value.</returns>
	private static float GetRandomValue()
	{
		// Reads at the cursor, then advances and wraps to 0, so calls cycle through the table in
		// order.
		float value = DataManager.Instance.GetRandomValue(m_RandomIndex);
		m_RandomIndex++;
		if (m_RandomIndex >= DataManager.Instance.GetRandomCount())
		{
			m_RandomIndex = 0;
		}
		return value;
	}
	
	public static int GetRandomItemBoxType()
	{
		int value = 0;

        // Single games use Unity's own random 0..99 and leave the cursor untouched; the table draw
        // advances it.
        if (GolfPlayerManager.Instance.IsSingleGame())
        {
            value = UnityEngine.Random.Range(0, 100);
        }
        else
        {
            value = RandomRange(0, 100);
        }
		return value;
	}

	/// <summary>
	/// identifier rot from to
	/// </summary>
	/// <returns>The rot.</returns>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public static Vector3 ClosestRot(Vector3 from, Vector3 to)
	{
		Vector3 retRot = Vector3.zero;

		retRot.x = ClosestRot(from.x , to.x);
		retRot.y = ClosestRot(from.y , to.y);
		retRot.z = ClosestRot(from.z , to.z);
		return retRot;
	}
	public static float ClosestRot(float from, float to)
	{
		// Candidates are to, to-360 and to+360, and the one nearest from wins. From 350 to 10
		// gives distances 340, 700 and 20, so 370 is returned.
		float negToRot = 0 - (360 - to);
		float posToRot = 360 + to;

		float absTo = Mathf.Abs(to - from);
		float absNeg = Mathf.Abs(negToRot - from);
		float absPos = Mathf.Abs(posToRot - from);

		if( absTo < absNeg && absTo < absPos ) 
		{ 
			return to;
		}
		else if( absNeg < absPos )
		{
			return negToRot; 
		}
		else
		{ 
			return posToRot;
		}
	}

    public static Transform FindChildByName(this Transform trans, string name, int strType = 0)
    {
        // An empty or null name returns trans itself.
        if (string.IsNullOrEmpty(name))
        {
            return trans;
        }

        bool isEqualName = false;

        for (int i = 0; i < trans.childCount; ++i)
        { 
            Transform child = trans.GetChild(i);

            // strType -1 compares lowercased names and 1 uppercased names; any other value
            // compares exactly.
            if (strType == -1)
            {
                isEqualName = child.name.ToLower().Equals(name.ToLower());
            }
            else if (strType == 1)
            {
                isEqualName = child.name.ToUpper().Equals(name.ToUpper());
            }
            else
            {
                isEqualName = child.name.Equals(name);
            }

            if (isEqualName)
            {
                return child;
            }

            if (child.childCount == 0)
            {
                continue;
            }

            // Depth-first: each child is tested before its subtree, and the first match wins; null
            // when none matches.
            Transform resultTrans = FindChildByName(child, name, strType);

            if (null != resultTrans)
            {
                return resultTrans;
            }
            else
            {
                continue;
            }
        }

        return null;
    }

}
