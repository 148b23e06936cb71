namespace BraveRix
{
    public enum eChattingErrorCode
    {
        /// <summary>
        /// Invalid is 0, so a default value never reads as success.
        /// </summary>
        Invalid,
        Common_Successed,                       // 기본 성공
        Failed_Unknow,                          // 알수 없는 이유로 실패
		Failed_Invalid_Notify_Secretkey,				    // 통지채팅서버 SecretKey가 다를 경우
		Failed_FullUser_In_TargetChannel,		// 연결을 원하는 채널이 만원인 경우
		Failed_Invalid_ChattingServerMgr_Secretkey,		// 채팅서버 매니저 SecretKey가 다를 경우
    }
}
