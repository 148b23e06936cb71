namespace BraveRix
{
    public enum eAppID
    {
        /// <summary>
        /// Invalid is -1 so the first real app gets 0; the numbered comments count from 1 and sit
        /// one above the enum value.
        /// </summary>
        eAppID_Invalid = -1,     

        /// <summary>
        /// New apps go just above eAppID_Count, because inserting earlier shifts every later value
        /// and breaks any stored or transmitted id.
        /// </summary>
        eAppID_CheerySports,                    // 1.체리스포츠

        eAppID_HellGate,                        // 2.헬게이트
        
        eAppID_HalloWeen,                       // 3.할로윈

        eAppID_GunZombie2forGlu,                // 4.건조비 2 For 글루

        eAppID_ZZBforKakao,                     // 5.재잘재잘 for Kakao //Disable

        eAppID_ZZBforFaceBook,                  // 6.재잘재잘 for FaceBook //Disable

        eAppID_Muhansangsa,                     // 7.무한의사과게임

        eAppID_WinterSports,                    // 8.종목앱

        eAppID_BowlingKing,                     // 9.볼링킹(iOS/AOS)

        eAppID_CheerySportsForBand,            // 10. 체리스포츠 For BAND

        eAppID_CheerySportsTaiwan,              // 11. 체리스포츠 For Taiwan

        eAppID_PuzzleForKakao,                  // 12. 체리버블 For Kakao

        eAppID_CheeryBubbleForKakao,            // 13. 체리 버블

		eAppID_MuhanForUSA,						// 14. 무한의사과(달리는사과)

        eAppID_MuhanForJapan,                  // 15. 무한의사과(달리는사과)

        eAppID_GunZombie2Renew,                // 16. 건조비2 리뉴얼

        eAppID_BowlingKingForKakao,            // 17. 볼링킹 For Kakao

        eAppID_MuhanForChina,                   // 18. 무한의사과(달리는사과) for 중국

        eAppID_MuhanForTaiwan,                  // 19. 무한의사과(달리는사과) for 대만

        eApp_High5,                             // 20. High5

        eApp_FX,                                // 21. FX

        eAppID_MuhanForWayi,                    // 22. 무한의사과(달리는사과) for 위아이

        eAppID_PuzzleForGlobal,                 // 23. 체리버블 For Global

        /// <summary>
        /// Count equals the number of valid ids only while no explicit values are added.
        /// </summary>
        eAppID_Count
    }
}
