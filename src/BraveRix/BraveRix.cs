/*
 * Shared constants and small static helpers. It turns OS and store enums into text tags, maps the
 * device's system language to a two-letter code, and holds fixed endpoint strings, JSON key names
 * for packets, chat protocol names and keys, and Unix-time conversions. Nothing here keeps state:
 * every member is a constant or a static method, so callers can use them in any order. The codes
 * and key names only work if they stay identical, letter for letter, to what the other side of
 * each exchange reads. The two language helpers must also be kept in step with each other.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BraveRix
{
    /// <summary>
    /// Maps eOSType to a short text tag. Only the Android and IOS members have a case. Every other
    /// value falls through to "unknown", including a member added to the enum later or an integer
    /// cast to eOSType.
    /// </summary>
    public static class ConverteOSType
    {
        public static string ToString( eOSType eostype )
        {
            switch( eostype )
            {
                case eOSType.eOSType_Android:   return "android";
                // The two tags use different letter case ("android" is all lowercase, "iOS" is
                // mixed). .NET string equality is case-sensitive by default, so copy them exactly
                // wherever they are matched.
                case eOSType.eOSType_IOS:       return "iOS";
            }

            return "unknown";
        }
    }

    /// <summary>
    /// Same pattern for eStoreType: five stores get a tag and anything else returns "unknown", so
    /// the result is never null.
    /// </summary>
    public static class ConverteStoreType
    {
        public static string ToString( eStoreType eostype )
        {
            switch( eostype )
            {
                // The Android and IOS store members map to store names ("google", "apple"), not to
                // the tags ConverteOSType returns for the same platforms.
                case eStoreType.eStoreType_Android:     return "google";
                case eStoreType.eStoreType_IOS:         return "apple";
                case eStoreType.eStoreType_Tstore:      return "tstore";
                case eStoreType.eStoreType_NaverApp:    return "nstore";
                case eStoreType.eStoreType_Amazon:      return "amazon";
            }

            return "unknown";
        }
    }

    /// <summary>
    /// PushLanguageCode lists every code that may be registered for push, and ConvertToLanguageCode
    /// picks one code for a device language. Every value ConvertToLanguageCode can return appears
    /// in that list, so a language added to one must be added to the other.
    /// </summary>
    public class GalnevexServerLanguageCode
    {
        /// <summary>
        /// strEn is also the fallback in ConvertToLanguageCode, so changing it changes the English
        /// entry and every unmapped language at once.
        /// </summary>
        public const string strEn = "En";
        public const string strKo = "Ko";

        // 서버에 PUSH언어 등록할 때 쓰는 언어코드 리스트.
        public static List<string> PushLanguageCode()
        {
            // A new list is built on every call, so a caller may change the returned list without
            // affecting later calls. It holds 36 codes: En and Ko first, then the rest in
            // alphabetical order.
            List<string> listPushLanguageCode = new List<string>();

            listPushLanguageCode.Add( strEn );
            listPushLanguageCode.Add( strKo );
            listPushLanguageCode.Add( "Af" );
            listPushLanguageCode.Add( "Ar" );
            listPushLanguageCode.Add( "Ba" );
            listPushLanguageCode.Add( "Be" );
            listPushLanguageCode.Add( "Bu" );
            listPushLanguageCode.Add( "Ca" );
            listPushLanguageCode.Add( "Ch" );
            listPushLanguageCode.Add( "Cz" );
            listPushLanguageCode.Add( "Da" );
            listPushLanguageCode.Add( "Du" );
            listPushLanguageCode.Add( "Es" );
            listPushLanguageCode.Add( "Fa" );
            listPushLanguageCode.Add( "Fi" );
            listPushLanguageCode.Add( "Fr" );
            listPushLanguageCode.Add( "Ge" );
            listPushLanguageCode.Add( "Gr" );
            listPushLanguageCode.Add( "He" );
            listPushLanguageCode.Add( "Hu" );
            listPushLanguageCode.Add( "Ic" );
            listPushLanguageCode.Add( "In" );
            listPushLanguageCode.Add( "It" );
            listPushLanguageCode.Add( "Ja" );
            listPushLanguageCode.Add( "La" );
            listPushLanguageCode.Add( "Li" );
            listPushLanguageCode.Add( "No" );
            listPushLanguageCode.Add( "Ro" );
            listPushLanguageCode.Add( "Ru" );
            listPushLanguageCode.Add( "Se" );
            listPushLanguageCode.Add( "Sp" );
            listPushLanguageCode.Add( "Sw" );
            listPushLanguageCode.Add( "Th" );
            listPushLanguageCode.Add( "Tu" );
            listPushLanguageCode.Add( "Uk" );
            listPushLanguageCode.Add( "Vi" );
            return listPushLanguageCode;
        }
        /// <summary>
        /// Expects the integer value of a UnityEngine.SystemLanguage, because each case compares
        /// against a member cast to int. Example: (int)SystemLanguage.Japanese returns "Ja". A
        /// language without a case, or any out-of-range integer, returns strEn.
        /// </summary>
        public static string ConvertToLanguageCode( Int32 i32SystemLanguage )
        {
            switch( i32SystemLanguage )
            {
                case ( int )SystemLanguage.Afrikaans:    return "Af";
                case ( int )SystemLanguage.Arabic:       return "Ar";
                case ( int )SystemLanguage.Basque:       return "Ba";
                case ( int )SystemLanguage.Belarusian:   return "Be";
                case ( int )SystemLanguage.Bulgarian:    return "Bu";
                case ( int )SystemLanguage.Catalan:      return "Ca";
                case ( int )SystemLanguage.Chinese:      return "Ch";
                case ( int )SystemLanguage.Czech:        return "Cz";
                case ( int )SystemLanguage.Danish:       return "Da";
                case ( int )SystemLanguage.Dutch:        return "Du";
                case ( int )SystemLanguage.English:      return GalnevexServerLanguageCode.strEn;
                // Estonian takes "Es" and Spanish takes "Sp", so "Es" is not free for another
                // language.
                case ( int )SystemLanguage.Estonian:     return "Es";
                case ( int )SystemLanguage.Faroese:      return "Fa";
                case ( int )SystemLanguage.Finnish:      return "Fi";
                case ( int )SystemLanguage.French:       return "Fr";
                case ( int )SystemLanguage.German:       return "Ge";
                case ( int )SystemLanguage.Greek:        return "Gr";
                case ( int )SystemLanguage.Hebrew:       return "He";
                case ( int )SystemLanguage.Hungarian:    return "Hu";
                case ( int )SystemLanguage.Icelandic:    return "Ic";
                case ( int )SystemLanguage.Indonesian:   return "In";
                case ( int )SystemLanguage.Italian:      return "It";
                case ( int )SystemLanguage.Japanese:     return "Ja";
                case ( int )SystemLanguage.Korean:       return GalnevexServerLanguageCode.strKo;
                case ( int )SystemLanguage.Latvian:      return "La";
                case ( int )SystemLanguage.Lithuanian:   return "Li";
                case ( int )SystemLanguage.Norwegian:    return "No";
                // Polish, Portuguese, Slovak and Slovenian have no code of their own and return
                // English, the same result as the default branch. Giving one of them its own code
                // also means adding that code to PushLanguageCode.
                case ( int )SystemLanguage.Polish:       return GalnevexServerLanguageCode.strEn;
                case ( int )SystemLanguage.Portuguese:   return GalnevexServerLanguageCode.strEn;
                case ( int )SystemLanguage.Romanian:     return "Ro";
                case ( int )SystemLanguage.Russian:      return "Ru";
                case ( int )SystemLanguage.SerboCroatian:return "Se";
                case ( int )SystemLanguage.Slovak:       return GalnevexServerLanguageCode.strEn;
                case ( int )SystemLanguage.Slovenian:    return GalnevexServerLanguageCode.strEn;
                case ( int )SystemLanguage.Spanish:      return "Sp";
                case ( int )SystemLanguage.Swedish:      return "Sw";
                case ( int )SystemLanguage.Thai:         return "Th";
                case ( int )SystemLanguage.Turkish:      return "Tu";
                case ( int )SystemLanguage.Ukrainian:    return "Uk";
                case ( int )SystemLanguage.Vietnamese:   return "Vi";
                // The default branch means the result is never null or empty, whatever integer
                // comes in.
                default:                                 return GalnevexServerLanguageCode.strEn;
            }
        }
    }

    /// <summary>
    /// Fixed endpoint strings. Because they are const, their values are copied into every assembly
    /// that uses them at build time, so a change reaches those callers only after they are rebuilt.
    /// </summary>
    public class ServerURL
    {
        public const string PushRegistration = "http://push.example/PushService.aspx";
        public const string PushToFriend     = "http://push.example/PushToFriend.aspx";
        public const string PushOnOff        = "http://push.example/PushOnOff.aspx";
        public const string PushToPeer       = "http://push.example/PushToPeer.aspx";
        /// <summary>
        /// PushToAll is the only endpoint with an explicit port and a path that is not an .aspx
        /// page, so it can't be formed from the others by swapping the page name.
        /// </summary>
        public const string PushToAll        = "http://push.example:6784/App/DirectPushFromApp";
        public const string VersionCheck     = "http://resource.example/VersionCheck.aspx";
        public const string UseCoupon_KR     = "http://coupon.example/UseCoupon_KR.aspx";
        public const string UseCoupon_EN     = "http://coupon.example/UseCoupon_EN.aspx";
    }

    /// <summary>
    /// Key names for building and reading JSON packets. Some keys differ only in letter case: MSG
    /// and PushMessage ("MSG" and "msg"), and Result and PurchaseResult ("Result" and "result").
    /// Mixing them up fails wherever keys are matched case-sensitively.
    /// </summary>
    public class BraveRixPacketKey
    {
        // 패킷 공통 키
        public const string MSG             = "MSG";            // json의 기본키
        public const string Result          = "Result";
        public const string RET             = "RET";            // REST API요청 결과 ( 0:실패 , 1:성공 )
        public const string ErrorCode       = "ERR";            // 에러코드
        public const string GUID            = "GUID";           // 해당 패킷의 고유 식별값
        public const string UID             = "UID";
        public const string ToUID           = "ToUID";
        public const string Name            = "Name";
        public const string RegisterID      = "RegID";
        public const string CountryCode     = "CountryCode";
        public const string AppID           = "AppID";
        public const string OSType          = "OSType";

        // 컨텐츠파일버전체크시 리턴값
        public const string ResultMessage   = "resultmessage";
        public const string LanguageCode    = "languagecode";
        public const string ResourceTimeOutCheck = "ResourceTimeOutCheck";

        // 접속시간체크.
        public const string ResourceTimeOut = "ResourceTimeOut";

        // 일일 초기화 타입
        public const string DailyType       = "DailyType";

        // Push
        public const string PushMessage             = "msg";                    // GCM으로 날아오는 패킷중 PUSH메세지가 있는 키값.
        public const string PushTextID              = "PushTextID";             // 푸시텍스트테이블(dbo.tb_pushtext)의 index
        /// <summary>
        /// This key shares its member name with ServerURL.PushOnOff but is a different constant.
        /// Qualify it with the class name when both classes are in scope.
        /// </summary>
        public const string PushOnOff               = "PushOnOff";              // 0 or 1 ( 0: PUSH수신 OFF , 1: PUSH수신 ON )
        public const string PushTitle               = "PushTitle";              // 푸시 타이틀
        public const string PushText                = "PushText";               // 푸시 텍스트
        public const string TransStateID            = "TransStateID";           // 상태코드
        public const string PushSecretKey           = "PushSecretKey";          // 시크릿키
        public const string PushOSType              = "PushOSType";             // 푸시 OSType
        public const string PushWebServerStateCheck = "PushWebServerStateCheck";// 푸시서버 점검시간 확인
        public const string PushLanguage            = "PushLanguage";           // 스트링 테이블을 가지고 있는 기준 언어.

        // Purchase
        public const string PurchaseType        = "PurchaseType";
        public const string PurchaseData        = "PurchaseData";
        public const string PurchaseInfo        = "PurchaseInfo";
        public const string Signature           = "Signature";
        public const string PurchaseToken       = "PurchaseToken";
        public const string StoreType           = "StoreType";
        public const string ProductID           = "ProductID";
        public const string PaymentID           = "PaymentID";
        public const string AmazonUserID        = "AmazonUserID";

        // Facebook
        public const string FacebookPurchaseStatus = "status";
        public const string FacebookSignedRequest = "signed_request";

        // Store
        public const string ShopID              = "ShopID";

        // Payment
        public const string PaymentSeq          = "paymentSeq";
        public const string Nonce               = "nonce";
        public const string PurchaseResult      = "result";

        // Version Check
        public const string Version             = "Version";
        public const string TransactionID       = "TransactionID";

        /// <summary>
        /// The version-check keys from here on are all lowercase, unlike Version and TransactionID
        /// just above. Send each one exactly as written.
        /// </summary>
        public const string ClientVersion           = "clientversion";
        public const string ClientBundleVersion     = "clientbundleversion";
        public const string GameServerURL           = "gameserverurl";
        public const string ResourceVersion         = "resourceversion";
        public const string ArrResourceFileURL      = "arrresourcefileurl";
        public const string LoginServerURL          = "loginserverurl";
        public const string ClosedServerBeginUtcTime = "closedserverbeginutctime";
        public const string ClosedServerEndUtcTime  = "closedserverendutctime";
        public const string ClosedServerText        = "closedservertext";
        public const string ChattingServerURL       = "chattingserverurl";
        public const string BraveRix_ServerType    = "servertype";
        public const string ArrResourceVersion      = "arrresourceversion";

        // PurchaseInfo
        public const string txid            = "txid";
        public const string appid           = "appid";
        public const string signdata        = "signdata";
        public const string status          = "status";
        public const string detail          = "detail";
        public const string message         = "message";
        public const string count           = "count";
        public const string product         = "product";
        public const string log_time        = "log_time";
        public const string product_id      = "product_id";
        public const string charge_amount   = "charge_amount";
        public const string tid             = "tid";
        public const string detail_pname    = "detail_pname";
        public const string bp_info         = "bp_info";
        public const string productCode     = "productCode";
        public const string CouponCode      = "couponcode";

        // 유료코드주입.
        public const string PaidSecretKey   = "paidsecretkey";

        // 서버에서 지급한거냐.
        public const string IsPresent       = "ispresent";

        // DB  관련.
        public const string OpponentUID     = "opponentuid";
        public const string OpponentPID     = "OpponentPID";

        //Multi URL 받아 오기
        public const string ArrNoticeURL        ="arrnoticeurl";
        public const string NoticeURL           ="noticeurl";
        public const string IsRequiredNotice    ="isrequirednotice";
    }

    /// <summary>
    /// Names and attribute keys for the chat protocol. Most acknowledgement names are the request
    /// name plus "_ack", for example public_channel_join and public_channel_join_ack. The manager
    /// join pair instead ends in "_req" and "_ack", so the suffix rule can't be applied blindly.
    /// </summary>
    public class GalnevexChatting
    {
        // 암호키 attrib
        public const string Notify_Secretkey    = "notify_secretkey";
        public const string ChattingServerMgr_Secretkey    = "chattingservermgr_secretkey";

        // 암호키 value
        public const string Notify_Secretkey_Value = "NOTIFY_SECRET_KEY_PLACEHOLDER";
        public const string ChattingServerMgr_Secretkey_Value = "CHATTING_SERVER_MGR_SECRET_KEY_PLACEHOLDER";


        // To Client protocol
        public const string Server_To_Client_Notify     = "server_to_client_notify";
        public const string Server_To_Client_Notify_Ack = "server_to_client_notify_ack";

        public const string ProtocolName                = "protocolname";
        public const string Connection_ACK              = "connection_ack";
        public const string Public_Channel_Join_REQ     = "public_channel_join";
        public const string Public_Channel_Join_ACK     = "public_channel_join_ack";
        public const string Public_Channel_Chatting_REQ = "public_channel_chatting";
        public const string Public_Channel_Chatting_ACK = "public_channel_chatting_ack";
        public const string Get_Online_User_Cnt_REQ     = "get_online_user_cnt";
        public const string Get_Online_User_Cnt_ACK     = "get_online_user_cnt_ack";

        public const string Public_Channel_Message  = "public_channel_message";

        // From Client
        public const string Notify                      = "notify";
        public const string ChattingServerMgr_Join_REQ  = "chattingserver_manager_join_req";
        public const string ChattingServerMgr_Join_ACK  = "chattingserver_manager_join_ack";

        public const string User_OnLine_Notify          = "user_online_notify";
        public const string User_OffLine_Notify         = "user_offline_notify";

        // key attrib
        public const string Args        = "args";
        /// <summary>
        /// Result and ErrorCode share member names with BraveRixPacketKey but hold different
        /// strings ("result" vs "Result", "errorcode" vs "ERR"). Always qualify them with the class
        /// name.
        /// </summary>
        public const string Result      = "result";
        public const string ErrorCode   = "errorcode";
        public const string Channel     = "channel";
        public const string Message     = "message";
        public const string NotifyID    = "notifyid";
        public const string NotifyBody  = "notifybody";
        public const string UserKey     = "userkey";
        public const string OnlineUserCnt = "onlineusercnt";

        public const string ArrUserKey  = "arruserkey";
    }

    /// <summary>
    /// Converts between DateTime and whole or fractional seconds since the Unix epoch. The public
    /// constructor does nothing, and every member is static.
    /// </summary>
    public class TimeUtility
    {
        public TimeUtility() { }

        /// <summary>
        /// Unix TimeSpan을 DateTime의 구조로 변경
        /// </summary>
        /// <param name="unixTimeStamp">TimeSpan</param>
        /// <returns>DateTime</returns>
        public static DateTime ToDateTime( double unixTimeStamp )
        {
            // Unix timestamp is seconds past epoch
            System.DateTime dtDateTime = new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
            // AddSeconds accepts fractions, so 1.5 adds one and a half seconds, and 86400 gives
            // one day past the epoch. The epoch was built without a DateTimeKind, so the result's
            // Kind is Unspecified even though the value counts from UTC.
            dtDateTime = dtDateTime.AddSeconds( unixTimeStamp );

            return dtDateTime;
        }

        /// <summary>
        /// Unix TimeSpan을 DateTime의 구조로 변경
        /// </summary>
        /// <param name="unixTimeStamp">TimeSpan</param>
        /// <returns>DateTime</returns>
        public static DateTime ToDateTime( long unixTimeStamp )
        {
            // The long is widened to double and passed to the double overload. A value that lands
            // past DateTime.MaxValue makes AddSeconds throw ArgumentOutOfRangeException.
            return ToDateTime( Convert.ToDouble( unixTimeStamp ) );
        }
        
        public static int ToUtcTime( DateTime time )
        {
            DateTime epoch = new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
            // ToUniversalTime treats Kind Local and Kind Unspecified as local time, and leaves
            // Kind Utc unchanged. A value from ToDateTime passed straight back here is therefore
            // shifted by the local offset unless it is first marked Utc with DateTime.SpecifyKind.
            DateTime newTime = time.ToUniversalTime();

            TimeSpan span = newTime - epoch;

            // The cast truncates toward zero: 1.9 seconds past the epoch gives 1, and a time
            // before the epoch gives a negative count. The count is only meaningful while it fits
            // in Int32.
            return ( int )( span.TotalSeconds );
        }        
        
        public static int CurrentUtcTime()
        {
            // DateTime.Now has Kind Local, so ToUtcTime converts it to UTC before subtracting,
            // which gives the current Unix seconds.
            return ToUtcTime( System.DateTime.Now );
        }
    }
}
