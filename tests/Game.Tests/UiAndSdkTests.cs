/*
 * Tests build the game's panels and a flying particle as scene roots on the engine, advance frames
 * with Engine.Step, and check their callbacks, positions and active state. The engine is reset
 * before and after each test, and the localization test saves and restores the global language
 * sources and current language. Together these keep each test independent of the others.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's panels driven through the NGUI replacement, and its localized text through the
    /// I2 replacement.
    /// </summary>
    public class UiAndSdkTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test starts from a reset engine.
        /// </summary>
        public UiAndSdkTests()
        {
            Engine.Reset();
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so no scene roots carry over into the next test.
        /// </summary>
        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void CommonPopupCancelButtonRunsOnlyTheCancelCallbackAndClosesThePopup()
        {
            PanelPopupCommon popup = Engine.CreateSceneRoot(typeof(PanelPopupCommon)).GetComponent<PanelPopupCommon>();
            Engine.Step();
            int ok = 0;
            int cancel = 0;
            popup.SetNoticePopup(NoticeType.GameQuit, NoticeButtonType.CancelOk, () => ok++, () => cancel++, "Quit?");
            popup.In();

            // Sends the OnClick message to the cancel button the way a tap reaches it, without
            // failing if nothing receives it.
            popup.m_LeftCancel.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Engine.Step();

            Assert.Equal(0, ok);
            Assert.Equal(1, cancel);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void AParticleFliesToItsDestinationAndReportsItsTargetThere()
        {
            // The camera and PrefabManager roots are created first, before the particle is shown.
            Engine.CreateSceneRoot(typeof(GolfFollowCamera), typeof(Camera));
            Engine.CreateSceneRoot(typeof(PrefabManager));
            UIFollowMove particle = Engine.CreateSceneRoot(typeof(UIFollowMove)).GetComponent<UIFollowMove>();
            Engine.Step();
            long reported = 0;
            Vector3 dest = new Vector3(0.5f, 0.5f, 0);
            particle.ShowPartcle(7, Vector3.zero, dest, id => reported = id);

            // After 10 frames the particle is still flying and still active, so its callback has
            // not yet fired.
            Engine.Step(10);
            Assert.True(particle.gameObject.activeSelf);
            Assert.Equal(0, reported);
            // After 60 more frames it has arrived, reported id 7, and deactivated itself.
            Engine.Step(60);
            Assert.Equal(7, reported);
            Assert.True(particle.transform.position == dest);
            Assert.False(particle.gameObject.activeSelf);
        }

        [Fact]
        public void CommonPopupShowsItsNoticeInTheCurrentLanguage()
        {
            // LocalizationManager is global, so its sources and language are copied here for the
            // finally block to restore.
            List<LanguageSource> sources = new List<LanguageSource>(LocalizationManager.Sources);
            string language = LocalizationManager.CurrentLanguage;
            try
            {
                LocalizationManager.InitializeIfNeeded();
                LanguageSource source = new LanguageSource();
                // Inserted at the front, the index that the import below addresses.
                LocalizationManager.Sources.Insert(0, source);
                // As the game's own loader (LocalVersionChecker) imports a downloaded sheet.
                LocalizationManager.Sources[0].Import_CSV(string.Empty,
                    "Key,Type,Desc,English [en],Korean [ko]\n" +
                    "CoinEnough_Label,Text,,Not enough coins,코인이 부족합니다\n" +
                    "CoinEnough_Button,Text,,Get coins,코인 받기\n",
                    eSpreadsheetUpdateMode.Replace, ',');
                PanelPopupCommon popup = Engine.CreateSceneRoot(typeof(PanelPopupCommon)).GetComponent<PanelPopupCommon>();

                LocalizationManager.CurrentLanguage = "English";
                popup.SetNoticePopup(NoticeType.CoinEnough, NoticeButtonType.Ok, null, null);
                Assert.Equal("Not enough coins", popup.m_NoticeLabel.text);
                Assert.Equal("Get coins", popup.m_ButtonText.text);

                LocalizationManager.CurrentLanguage = "Korean";
                popup.SetNoticePopup(NoticeType.CoinEnough, NoticeButtonType.Ok, null, null);
                Assert.Equal("코인이 부족합니다", popup.m_NoticeLabel.text);
                Assert.Equal("코인 받기", popup.m_ButtonText.text);
                // The title has no row in the imported sheet, yet the test expects Notice even
                // with Korean selected.
                Assert.Equal("Notice", popup.m_TitleLabel.text);
            }
            finally
            {
                LocalizationManager.Sources.Clear();
                LocalizationManager.Sources.AddRange(sources);
                LocalizationManager.CurrentLanguage = language;
            }
        }
    }
}
