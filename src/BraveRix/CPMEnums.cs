using System;


namespace BraveRix
{
    // Cross Promotion 광고 타입
    public enum CPM_EventType
    {
        /// <summary>
        /// Names here are sent as event types, so renaming a member changes its text form.
        /// </summary>
        Regist,
        Login,
        LevelUp,
        Tutorial
    }

    // Cross Promotion 오픈 스토어 마켓 타입
    public enum CPM_OpenStoreType
    {
        /// <summary>
        /// Members are lowercase because the names themselves serve as store type strings.
        /// </summary>
        android,
		ios,
		facebook,
		amazon,
    }


    // for Cross Promotion
    public static class CrossPromotion
    {
        // Promotion App Action Phase (광고등록,액션진행,액션 완료)
        public enum eInAppAction
        {
            /// <summary>
            /// Count equals the number of actions only while the values stay dense from zero.
            /// </summary>
            Login = 0,
            PlayAllContents = 1,
            Count,
        };


        // In App Action State (광고등록자, 액션완료자,결제 완료자)
        public enum eInAppActionState
        {
            /// <summary>
            /// Values are fixed explicitly, so reordering members keeps their numbers.
            /// </summary>
            RegistrationPromotionUser = 0,
            CompletePromotionUser = 1,
            CompletePaymentUser = 2,
        }


        // PromotionAppID
        public enum ePromotionAppID
        {
            // 겨울종목
            WinterSports,
        }


        // PaymentAppID
        public enum ePaymentAppID
        {
            // 체리스포츠
            CheerySports,
        }


    }
}
