/*
 * Classifies a client version as low, normal, high, Apple-review or QA test, with Invalid at -1.
 */
namespace BraveRix
{
    public enum eVersionCheckType
    {
        eVersionCheckType_Invalid = -1,

        eVersionCheckType_LowVersion = 0,       // 저버전
        eVersionCheckType_NormalVersion,        // 정상버전
        eVersionCheckType_HighVersion,          // 고버전
        eVersionCheckType_ReviewVersion,        // 애플리뷰버전
        eVersionCheckType_QAVersion,            // QA테스트버전

        /// <summary>
        /// Count is 5, because LowVersion starts at 0.
        /// </summary>
        eVersionCheckType_Count
    }
}
