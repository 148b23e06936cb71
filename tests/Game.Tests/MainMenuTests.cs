/*
 * Runs the game from start to the main menu through StartRun and checks the printed panel dump and
 * the saved prefs. The first test runs three starts in a row, so each start depends on what the
 * one before it saved: the PID and the access key in the prefs file. The second test splits the
 * output on "--- show" to compare the stage select before and after the right arrow is pressed.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The main menu of a returning player: the saved account, the stage select drawn from the
    /// tables, the bottom panel.
    /// </summary>
    public class MainMenuTests : StartRun
    {
        const string Main = "PrefabManager/m_tfParent/PanelMain(Clone)/";
        /// <summary>
        /// The stage cards' path; an index such as [1] picks the second card as the dump prints it.
        /// </summary>
        const string Slot = Main + "m_ScrollViewObject/m_WrapStage/m_StageScrollObject";

        [Fact]
        public void SecondStartFindsTheSavedAccountAndAWrongKeyShowsTheErrorPopup()
        {
            // The first start has no saved PID, so it creates an account and writes it to the
            // prefs file.
            RunStart("wait 600\nquit\n");
            string pid = Prefs()["atunity5"].GetString();

            string second = RunStart("wait 400\nquit\n");
            // The second start logs in with the saved PID and creates no new account.
            Assert.Contains("[GameServer] PID " + pid + " logged in", second);
            Assert.Equal(pid, Prefs()["atunity5"].GetString());

            // Only the saved key's text is replaced in the prefs file; the PID stays the same, so
            // the server finds the account and refuses the key.
            File.WriteAllText(m_prefsFile, File.ReadAllText(m_prefsFile).Replace(Prefs()["ataccesskey"].GetString(), "wrong"));
            string third = RunStart("wait 400\nshow\nquit\n");
            Assert.Contains("PanelPopupCommon(Clone)/m_NoticeLabel label \"The server refused the request.\"", third);
            // No top panel was drawn, so the main menu never opened after the refusal.
            Assert.DoesNotContain("PanelMainTop(Clone)", third);
        }

        [Fact]
        public void StageSelectShowsTheTablesStagesAndTheArrowCentresTheNext()
        {
            ReturningPlayer();

            // shows[1] is the first drawn menu; shows[2] follows the right arrow.
            string output = RunStart("wait 500\nshow\nclick " + Main + "m_RightArrow\nwait 30\nshow\nquit\n");
            string[] shows = output.Split("--- show");

            Assert.Contains(Slot + "[0]/emblem_01 sprite emblem_01", shows[1]);
            Assert.Contains(Slot + "[1]/emblem_02 sprite emblem_02", shows[1]);
            Assert.Contains(Slot + "[0]/labelEntryFee label \"50\"", shows[1]);
            Assert.Contains(Main + "m_RightArrow sprite", shows[1]);
            // The first stage is centred, so there is no left arrow.
            Assert.DoesNotContain(Main + "m_LeftArrow sprite", shows[1]);
            Assert.Contains("PanelMainBottom(Clone)/m_EquipBtn sprite TabEquip", shows[1]);
            Assert.Contains("PanelMainBottom(Clone)/m_ChestReward sprite BadgeChest", shows[1]);

            // The second stage is centred: its card is filled, locked by its trophy requirement,
            // its lock slid in by the card's clip.
            Assert.DoesNotContain("Exception", output);
            Assert.Contains(Slot + "[1]/objLock sprite IconLock", shows[2]);
            Assert.Contains(Slot + "[1]/labelEntryFee label \"100\"", shows[2]);
            Assert.Contains(Slot + "[1]/labelUnlockInfo label \"100 more trophies open this stage\"", shows[2]);
            Assert.Contains(Main + "m_LeftArrow sprite", shows[2]);
            Assert.DoesNotContain(Main + "m_RightArrow sprite", shows[2]);
        }
    }
}
