namespace BraveRix
{
    public enum ePushErrorCode
    {
         // 0	1	정상처리.
        ePushErrorCode_Invalid,
        /// <summary>
        /// Success is 1 and Invalid is 0, so the value matches the second column of the code
        /// comments.
        /// </summary>
        ePushErrorCode_Success,
        
        // 0	2	메시지네용이 공백입니다.
        ePushErrorCode_MsgIsNull,
        
        // 0	3	앱 아이디가 잘못되었습니다.
        ePushErrorCode_AppIDIsInvalidate,
        
        // 0	4	푸시 서비스가 정의되어 있지 않습니다.
        ePushErrorCode_PushServiceInfoIsNull,
        
        // 0	5	예외상황발생
        ePushErrorCode_ExceptionOccurrence,
        
        // 0	6	푸쉬 서비스를 이용하기 위해 한가지 인증 방법을 선택하셔야합니다.
        ePushErrorCode_SecretKeyIsInvalidate,
        
        // 99	99	서버 정상 동작 중
        ePushErrorCode_WebServerNormalOperation,

		// 0	8	앱에 해당하는 푸쉬 서비스가 run상태가 아닙니다.
		ePushErrorCode_AppIsPushServiceNoRun,
    }
}
