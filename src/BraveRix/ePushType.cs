namespace BraveRix
{
    public enum ePushOSType
    {
        // 알수 없는 OS
        ePushOSType_Invalid = -1,
        
        // iOS
        ePushOSType_IOS, 
        
        // Android
        ePushOSType_Android,
        
        // iOS 및 Android
        ePushOSType_Both,
        
        /// <summary>
        /// Both counts as a member here, so Count is 3, not 2.
        /// </summary>
        ePushOSType_Count
    }
    
    
    public enum ePushOnOff
    {
        // 푸시 OFF
        ePushOnOff_OFF = 0,

        // 푸시 ON
        ePushOnOff_ON = 1,
    }
}
