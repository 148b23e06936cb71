/*
 * Byte-backed deployment server kinds: development, real, OS-reviewer and QA; Count equals 4.
 */
namespace BraveRix 
{
    public enum eServerType : byte
    {
        // 개발서버
        eServerType_Dev,


        // 리얼서버
        eServerType_Real,


		// OS리뷰어전용서버
        eServerType_Review,
       
        
        // 테스트 서버
        eServerType_QA,


        eServerType_Count
    }
}
