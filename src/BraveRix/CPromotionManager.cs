/*
 * Plain data carriers for promotions: a request naming a user and profile link, a promotion's key,
 * time window, links and store list, and an event report with a type, user and numeric value. They
 * have public fields only, with no logic or validation.
 */
using UnityEngine;

namespace BraveRix
{
    public class CPM_PromotionInfoRequest
    {
        public string UID;
        public string ProfileURL;
    }

    public class CPM_PromotionInfo
    {
        public string PromotionKey;
        public long BeginTimeSpan;
        public long EndTimeSpan;
        public string ClientToUrl;
        public string ClientToImageUrl;
        public string ClientToOpenStores;
    }

    // Event 발생 시 보내는 정보
    public class CPM_EventRequest
    {
        public CPM_EventType EventType;
        
        public string UID;
        public double Value;
    }
}
