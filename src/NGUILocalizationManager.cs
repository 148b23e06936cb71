/*
 * Keeps one persistent localization object that picks the active language, loads the NGUI
 * translation tables and swaps fonts to suit that language. On Awake it takes the language saved
 * in PlayerPrefs or derives one from the system language. It then parses the LocalInfo XML
 * resource into per-font, per-language settings, loads every TextAsset in arrLanguage into
 * Localization, and calls OnLocalize. OnLocalize points each listed UIFont at that language's
 * dynamic font, sets the label scale factor, switches Localization.language, broadcasts
 * OnLocalizeEnd and saves the choice. Key lookups pass straight through to Localization.Get.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class NGUILocalizationManager : MonoBehaviour {
	
	/// <summary>
	/// One entry per localinfo element of the LocalInfo XML, filled by LoadLocalInfo in file order
	/// and walked by OnLocalize; it stays empty until Awake has run LoadLocalInfo.
	/// </summary>
	private List<LocalInfo>		m_listLocalInfo = new List<LocalInfo>();

	/// <summary>
	/// Translation tables assigned in the Inspector; each is passed to Localization.Load, and their
	/// asset names are what GetLanguageList reports.
	/// </summary>
	public		TextAsset[]		arrLanguage;
	/// <summary>
	/// UIFont assets that OnLocalize may retarget; a LocalInfo entry only takes effect if its Font
	/// name equals the name of one of these.
	/// </summary>
	public		UIFont[]		arrUiFont;
	/// <summary>
	/// Only Awake writes this field, with the language it then passes to OnLocalize; later
	/// OnLocalize calls leave it as it is.
	/// </summary>
	private		string			m_strCurrentLanguage	= string.Empty ;
	
	private static NGUILocalizationManager ms_intance	= null;
	/// <summary>
	/// Created lazily: with no instance, the NGUILocalizationManager prefab is loaded from
	/// Resources and instantiated. The getter does not assign ms_intance itself; it relies on the
	/// clone's Awake, which Unity runs during Instantiate for an active object, to set it before
	/// the return.
	/// </summary>
	public	static	NGUILocalizationManager		instance
	{
		get {
			if ( null == ms_intance )
			{
				GameObject	gameObject	= Resources.Load("NGUILocalizationManager") as GameObject;
				NGUILocalizationManager clone	= (GameObject.Instantiate(gameObject) as GameObject).GetComponent<NGUILocalizationManager>();
				// Renaming drops the "(Clone)" suffix Unity gives instantiated objects.
				clone.name	=	"NGUILocalizationManager";
			}
			
			return ms_intance;
		}
	}

	
	/// <summary>
	/// Registers this component as the singleton and keeps its GameObject across scene loads, so
	/// the loaded tables and font settings survive scene changes.
	/// </summary>
	void Awake()
	{
		ms_intance	= this.gameObject.GetComponent<NGUILocalizationManager>();
		
		DontDestroyOnLoad( this.gameObject );
		
            // The saved value is whatever OnLocalize last stored; with no saved key the fallback
            // "default" sends control into the system-language switch below, while any other saved
            // text is used as it stands.
            m_strCurrentLanguage = PlayerPrefs.GetString("NGUILanguage", "default");

		if ( m_strCurrentLanguage.CompareTo("default") == 0 )
		{
			// Maps the device language to one of the eleven names OnLocalize handles; every other
			// language, ChineseTraditional included, becomes English. Example: no saved value on a
			// German device gives "German".
			switch ( Application.systemLanguage )
			{
			case SystemLanguage.French:		m_strCurrentLanguage	= "French"; break;
			case SystemLanguage.Spanish:	m_strCurrentLanguage	= "Spanish"; break;
			case SystemLanguage.Portuguese:	m_strCurrentLanguage	= "Portuguese"; break;
			case SystemLanguage.Italian:	m_strCurrentLanguage	= "Italian"; break;
			case SystemLanguage.Russian:	m_strCurrentLanguage	= "Russian"; break;
			case SystemLanguage.Japanese:	m_strCurrentLanguage	= "Japanese"; break;
			case SystemLanguage.ChineseSimplified:	m_strCurrentLanguage	= "Chinese"; break;
			case SystemLanguage.Turkish:	m_strCurrentLanguage	= "Turkish"; break;
			case SystemLanguage.German:		m_strCurrentLanguage	= "German"; break;
			case SystemLanguage.Korean:		m_strCurrentLanguage	= "Korean"; break;
			default:						m_strCurrentLanguage    = "English" ; break;
			}
		}
		

		
		// Order matters: LoadLocalInfo fills m_listLocalInfo and CreateLocalize loads the tables
		// before OnLocalize walks that list and sets Localization.language.
		LoadLocalInfo();
		CreateLocalize();      
		
		// 현재 언어 정보를 NGUI에게 알려준다.
		OnLocalize( m_strCurrentLanguage );
	}
	
	
	/// <summary>
	/// 모든 언어 번역표를 읽어들인다.
	/// </summary>
	void CreateLocalize()
	{
		// Iterates a shallow copy of arrLanguage, so the TextAsset references are the same ones
		// assigned in the Inspector; each is handed to Localization.Load in array order.
		TextAsset[]	clone	= arrLanguage.Clone() as TextAsset[];
		foreach( TextAsset text in clone )
			Localization.Load( text );
	}

	/// <summary>
	/// 언어 변경할때 텍스트가 깨지기 때문에 폰트를 변경시킨다.
	/// </summary>
	public void OnLocalize( string strLanguage )
	{
		// Each case takes the matching LocalData of every LocalInfo entry and applies it with
		// Localize. A name with no case, such as a saved value outside the eleven, swaps no fonts
		// but still reaches the three steps below.
		switch( strLanguage )
		{
		case "English":		
			// With several entries, each Localize call overwrites UILabelScale.ms_scaleFactor, so
			// the last entry whose UIFont is found decides the scale.
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.english ); 
			break;
			
		case "French":		
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.french );
			break;
			
		case "Spanish":		
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.spanish ); 
			break;
			
		case "Portuguese":	
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.portuguese );	
			break;
			
		case "Italian":		
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.italian ); 
			break;
			
		case "Russian":		
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.russian ); 
			break;
			
		case "Japanese":	
			foreach( LocalInfo	info in m_listLocalInfo )
				Localize( info.fontName, info.japanese );
			break;
			
		case "Chinese":		
			foreach( LocalInfo	info in m_listLocalInfo )
				Localize( info.fontName, info.chinese ); 
			break;
			
		case "Turkish":		
			foreach( LocalInfo	info in m_listLocalInfo )
				Localize( info.fontName, info.turkish );
			break;
			
		case "German":		
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.german );  
			break;
			
		case "Korean":		
			foreach( LocalInfo info in m_listLocalInfo )
				Localize( info.fontName, info.korean );
			break;
		}

		// These steps run for every name: Localization.language is set, UIRoot.Broadcast sends
		// OnLocalizeEnd, and the value of Localization.language is written to the NGUILanguage key
		// that Awake reads on the next start.
		Localization.language = strLanguage;
		UIRoot.Broadcast("OnLocalizeEnd");
            PlayerPrefs.SetString("NGUILanguage", Localization.language);
	}
	
	
	/// <summary>
	/// Finds the U I font.
	/// </summary>
	/// <returns>The U I font.</returns>
	/// <param name="fontName">Font name.</param>
	private UIFont GetUIFont( string fontName )
	{
		// Linear search by asset name; the first UIFont whose name is an exact, case-sensitive
		// match wins, and null means no font of that name was assigned.
		int		nMaxSize	= arrUiFont.Length;
		for ( int i=0; i<nMaxSize; ++i )
		{
			if (arrUiFont[i].name ==fontName)
				return arrUiFont[i];
		}
		
		return null;
	}
	
	
	/// <summary>
	/// 폰트를 변경시킨다.
	/// </summary>
	/// <param name="strFont">String font.</param>
	/// <param name="data">Data.</param>
	private void Localize( string strFont, LocalData data )
	{
		// A LocalInfo whose Font name matches no UIFont in arrUiFont is skipped entirely, so
		// neither the font nor the scale factor changes for it.
		UIFont uiFont = GetUIFont( strFont );
		if ( null == uiFont )
			return;
		
		// The path is built from the language's font name, for example fontName "X" loads
		// "Fonts/X" under Resources. If no Font asset is found there, the cast yields null and
		// that null is what dynamicFont receives.
		Font font = Resources.Load("Fonts/" + data.fontName ) as Font;
		uiFont.dynamicFont	= font;
		
        // This static value is overwritten on every call with the ScaleRev read for the chosen
        // language.
        UILabelScale.ms_scaleFactor = data.scaleRev;
	}
	
	
	
	/// <summary>
	/// Parses the LocalInfo text resource: each opening localinfo tag starts a new LocalInfo, and
	/// the inner loop reads its child tags until Read("localinfo") returns false, after which the
	/// entry is appended.
	/// </summary>
	void LoadLocalInfo()
	{
		// If the LocalInfo resource is missing, the cast gives null and reading its text throws,
		// so Awake stops before CreateLocalize and OnLocalize.
		TextAsset			localInfo	= Resources.Load("LocalInfo") as TextAsset;
		string				strInfo		= localInfo.text;
		TinyXmlReader		xmlRead		= new TinyXmlReader(strInfo);
		
		while ( xmlRead.Read() ) 
		{
			if (xmlRead.tagName == "localinfo" && xmlRead.isOpeningTag)	
			{
				// Every LocalData is created up front, so the tag handlers below assign fields
				// without null checks and a language with no tags still has an object for
				// OnLocalize to pass to Localize.
				LocalInfo	info		= new LocalInfo();
				info.english			= new LocalData();
				info.french				= new LocalData();
				info.spanish			= new LocalData();
				info.portuguese			= new LocalData();
				info.italian			= new LocalData();
				info.russian			= new LocalData();
				info.japanese			= new LocalData();
				info.chinese			= new LocalData();
				info.turkish			= new LocalData();
				info.german				= new LocalData();
				info.korean				= new LocalData();
				
				// Tag names are matched exactly and case-sensitively; an unknown tag passes every
				// check and is ignored, and a repeated tag overwrites the earlier value. Each
				// per-language name is a language prefix plus _font, _space_x, _space_y,
				// _ScaleRev, _pos_x or _pos_y.
				while ( xmlRead.Read("localinfo") )  
				{
					// font
					if (xmlRead.tagName == "Font" && xmlRead.isOpeningTag ) {
						// Font names the UIFont in arrUiFont that this entry retargets, found
						// through GetUIFont.
						info.fontName	= Convert.ToString(xmlRead.content);
					}
					
					
					// english
					if (xmlRead.tagName == "English_font" && xmlRead.isOpeningTag ) {
						// English_font is the file name under Resources/Fonts that Localize loads
						// when OnLocalize runs with "English".
						info.english.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "English_space_x" && xmlRead.isOpeningTag ) {
						// Convert.ToSingle parses with the invariant culture and throws
						// FormatException on bad text, which stops the whole load.
						info.english.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "English_space_y" && xmlRead.isOpeningTag ) {
						info.english.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "English_ScaleRev" && xmlRead.isOpeningTag ) {
						// ScaleRev is the value Localize copies into UILabelScale.ms_scaleFactor
						// for this language.
						info.english.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "English_pos_x" && xmlRead.isOpeningTag ) {
						info.english.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "English_pos_y" && xmlRead.isOpeningTag ) {
						info.english.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					
					// french
					if (xmlRead.tagName == "French_font" && xmlRead.isOpeningTag ) {
						// The same six tags with the French prefix fill info.french, which
						// OnLocalize applies for "French".
						info.french.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "French_space_x" && xmlRead.isOpeningTag ) {
						info.french.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "French_space_y" && xmlRead.isOpeningTag ) {
						info.french.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "French_ScaleRev" && xmlRead.isOpeningTag ) {
						info.french.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "French_pos_x" && xmlRead.isOpeningTag ) {
						info.french.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "French_pos_y" && xmlRead.isOpeningTag ) {
						info.french.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Spanish
					if (xmlRead.tagName == "Spanish_font" && xmlRead.isOpeningTag ) {
						// The Spanish tags fill info.spanish, applied for "Spanish".
						info.spanish.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Spanish_space_x" && xmlRead.isOpeningTag ) {
						info.spanish.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Spanish_space_y" && xmlRead.isOpeningTag ) {
						info.spanish.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Spanish_ScaleRev" && xmlRead.isOpeningTag ) {
						info.spanish.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Spanish_pos_x" && xmlRead.isOpeningTag ) {
						info.spanish.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Spanish_pos_y" && xmlRead.isOpeningTag ) {
						info.spanish.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Portuguese
					if (xmlRead.tagName == "Portuguese_font" && xmlRead.isOpeningTag ) {
						// The Portuguese tags fill info.portuguese, applied for "Portuguese".
						info.portuguese.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Portuguese_space_x" && xmlRead.isOpeningTag ) {
						info.portuguese.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Portuguese_space_y" && xmlRead.isOpeningTag ) {
						info.portuguese.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Portuguese_ScaleRev" && xmlRead.isOpeningTag ) {
						info.portuguese.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Portuguese_pos_x" && xmlRead.isOpeningTag ) {
						info.portuguese.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Portuguese_pos_y" && xmlRead.isOpeningTag ) {
						info.portuguese.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Italian
					if (xmlRead.tagName == "Italian_font" && xmlRead.isOpeningTag ) {
						// The Italian tags fill info.italian, applied for "Italian".
						info.italian.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Italian_space_x" && xmlRead.isOpeningTag ) {
						info.italian.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Italian_space_y" && xmlRead.isOpeningTag ) {
						info.italian.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Italian_ScaleRev" && xmlRead.isOpeningTag ) {
						info.italian.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Italian_pos_x" && xmlRead.isOpeningTag ) {
						info.italian.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Italian_pos_y" && xmlRead.isOpeningTag ) {
						info.italian.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Russian
					if (xmlRead.tagName == "Russian_font" && xmlRead.isOpeningTag ) {
						// The Russian tags fill info.russian, applied for "Russian".
						info.russian.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Russian_space_x" && xmlRead.isOpeningTag ) {
						info.russian.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Russian_space_y" && xmlRead.isOpeningTag ) {
						info.russian.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Russian_ScaleRev" && xmlRead.isOpeningTag ) {
						info.russian.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Russian_pos_x" && xmlRead.isOpeningTag ) {
						info.russian.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Russian_pos_y" && xmlRead.isOpeningTag ) {
						info.russian.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Japanese
					if (xmlRead.tagName == "Japanese_font" && xmlRead.isOpeningTag ) {
						// The Japanese tags fill info.japanese, applied for "Japanese".
						info.japanese.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Japanese_space_x" && xmlRead.isOpeningTag ) {
						info.japanese.spaceX	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Japanese_space_y" && xmlRead.isOpeningTag ) {
						info.japanese.spaceY	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Japanese_ScaleRev" && xmlRead.isOpeningTag ) {
						info.japanese.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Japanese_pos_x" && xmlRead.isOpeningTag ) {
						info.japanese.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Japanese_pos_y" && xmlRead.isOpeningTag ) {
						info.japanese.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Chinese
					if (xmlRead.tagName == "Chinese_font" && xmlRead.isOpeningTag ) {
						// The Chinese tags fill info.chinese, applied for the name "Chinese",
						// which Awake derives only from ChineseSimplified.
						info.chinese.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Chinese_space_x" && xmlRead.isOpeningTag ) {
						info.chinese.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Chinese_space_y" && xmlRead.isOpeningTag ) {
						info.chinese.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Chinese_ScaleRev" && xmlRead.isOpeningTag ) {
						info.chinese.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Chinese_pos_x" && xmlRead.isOpeningTag ) {
						info.chinese.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Chinese_pos_y" && xmlRead.isOpeningTag ) {
						info.chinese.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Turkish
					if (xmlRead.tagName == "Turkish_font" && xmlRead.isOpeningTag ) {
						// The Turkish tags fill info.turkish, applied for "Turkish".
						info.turkish.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Turkish_space_x" && xmlRead.isOpeningTag ) {
						info.turkish.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Turkish_space_y" && xmlRead.isOpeningTag ) {
						info.turkish.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Turkish_ScaleRev" && xmlRead.isOpeningTag ) {
						info.turkish.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Turkish_pos_x" && xmlRead.isOpeningTag ) {
						info.turkish.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Turkish_pos_y" && xmlRead.isOpeningTag ) {
						info.turkish.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// German
					if (xmlRead.tagName == "German_font" && xmlRead.isOpeningTag ) {
						// The German tags fill info.german, applied for "German".
						info.german.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "German_space_x" && xmlRead.isOpeningTag ) {
						info.german.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "German_space_y" && xmlRead.isOpeningTag ) {
						info.german.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "German_ScaleRev" && xmlRead.isOpeningTag ) {
						info.german.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "German_pos_x" && xmlRead.isOpeningTag ) {
						info.german.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "German_pos_y" && xmlRead.isOpeningTag ) {
						info.german.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					
					// Korean
					if (xmlRead.tagName == "Korean_font" && xmlRead.isOpeningTag ) {
						// The Korean tags fill info.korean, applied for "Korean".
						info.korean.fontName	= Convert.ToString(xmlRead.content);
					}
					if (xmlRead.tagName == "Korean_space_x" && xmlRead.isOpeningTag ) {
						info.korean.spaceX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Korean_space_y" && xmlRead.isOpeningTag ) {
						info.korean.spaceY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Korean_ScaleRev" && xmlRead.isOpeningTag ) {
						info.korean.scaleRev	= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Korean_pos_x" && xmlRead.isOpeningTag ) {
						info.korean.posX		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
					if (xmlRead.tagName == "Korean_pos_y" && xmlRead.isOpeningTag ) {
						info.korean.posY		= Convert.ToSingle(xmlRead.content, CultureInfo.InvariantCulture);
					}
				}	// end of while ( xmlRead.Read("localinfo") ) 
				
				// The entry is added only after its inner loop ends, so m_listLocalInfo keeps the
				// order of the localinfo elements in the XML.
				m_listLocalInfo.Add(info);
			}
		}
	}
	
	
	/// <summary>
	/// NGUI 언어 변환을 한다.
	/// </summary>
	/// <returns>The local string.</returns>
	/// <param name="strKey">String KEY.</param>
	/// <param name="args">Arguments.</param>
	public string Get(string strKey, params object[] args)
	{
		// LocalMgr.Get with format arguments reaches this overload through the instance getter,
		// and the key and arguments go on to Localization.Get as they are.
		return Localization.Get( strKey, args );
	}
	
	/// <summary>
	/// NGUI 언어 변환을 한다.
	/// </summary>
	/// <returns>The local string.</returns>
	/// <param name="strKey">String KEY.</param>
	public string Get(string strKey)
	{
		// The one-argument form passes the literal true where the overload above passes the
		// argument array; LocalMgr.Get(key) reaches this one.
		return Localization.Get( strKey, true );
	}

    /// <summary>
    /// Returns the asset names of arrLanguage in Inspector order, one per table; OnLocalize only
    /// swaps fonts for names equal to one of its eleven cases.
    /// </summary>
    public string[] GetLanguageList()
    {
        List<string> list = new List<string>();
        for ( int i=0; i<arrLanguage.Length; ++i )
        {
            list.Add( arrLanguage[i].name );
        }
        return list.ToArray();
    }

}
