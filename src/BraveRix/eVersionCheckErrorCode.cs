namespace BraveRix
{
    public enum eVersionCheckErrorCode
    {
        /// <summary>
        /// Invalid is 0, so a default value never reads as success.
        /// </summary>
        eVersionCheckErrorCode_Invalid = 0,
        eVersionCheckErrorCode_Common_Successed,    // 기본 성공
        eVersionCheckErrorCode_Failed_Unknow,        // 알수 없는 이유로 실패
        eVersionCheckErrorCode_Failed_LowClientVersion, // 낮은 클라이언트 버전
        eVersionCheckErrorCode_Failed_ClosedServer, // 닫혀진 서버
    }
}
