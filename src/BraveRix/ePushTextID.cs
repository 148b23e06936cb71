namespace BraveRix
{
    // ePush의 ReqTextID
    public enum ePushTextID
    {
        // 사용안함& 잘못된 값
        ePushTextID_Invalid = -1,   
        
        // 랭킹변동 푸쉬문자
        ePushTextID_ChangeRanking = 0,

        // 주의!! ePushTextID_Count가 제일 마지막 항목
        ePushTextID_Count,
    }
}
