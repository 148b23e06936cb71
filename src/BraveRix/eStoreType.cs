namespace BraveRix 
{
	// for 어플 버전 체크
    public enum eStoreType
    {
        // 알수 없는 스토어
        eStoreType_Invalid = -1,
        
        //구글스토어
        eStoreType_Android,

        // 애플스토어
        eStoreType_IOS,

        // 티스토어
        eStoreType_Tstore,

        // 네이버 앱스토어
        eStoreType_NaverApp,

        // FB 앱스토어
        eStoreType_Facebook,

        // Amazon 앱스토어
        eStoreType_Amazon,

        // 와사비 앱스토어
        eStoreType_Wasabii,

        // Ktolleh 앱스토어
        eStoreType_KTolleh,

        /// <summary>
        /// With Invalid at -1, Android is 0 and Count is 8.
        /// </summary>
        eStoreType_Count
    }
}
