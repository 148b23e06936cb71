using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial of a new player, through the start: the lessons' messages, the shots by drag, the
    /// Next button, the match against Liam and its pause popup, the steps kept in PlayerPrefs and on
    /// the game server stand-in.
    /// </summary>
    public class TutorialTests : StartRun
    {
        const string InGame = "PrefabManager/m_tfParent/PanelInGameUI(Clone)/m_tutorialMessage/m_msgBalloons[1] label ";
        const string Next = "click PrefabManager/m_tfParent/PanelMiniGolfTop(Clone)/m_TutorialNext\n";

        // A strong shot toward the hole, then (once the ball has stopped) a putt into it.
        const string Shots = "drag 640 360 640 200\nwait 750\ndrag 640 360 640 300\nwait 300\n";

        [Fact]
        public void NewPlayerPlaysEveryStepAndThenStartsAtTheMainMenu()
        {
            string output = RunStart("wait 300\nshow\n" + Shots + "show\n" + Next + "wait 300\nshow\n" + Shots + "show\n" + Next
                + "wait 1150\nshow\ndrag 640 360 640 200\nwait 300\nback\nwait 30\nshow\n"
                + "click PrefabManager/m_tfParent/PanelPopupPause(Clone)/m_BtnTutorialSkip\nwait 1200\n"
                + "click PrefabManager/m_tfParent/PanelResult(Clone)/m_btnContinue\nwait 300\nshow\nquit\n");
            string[] shows = output.Split("--- show");

            Assert.Contains(InGame + "\"Welcome! Drag back from the ball to aim and let go to shoot it into the hole.\"", shows[1]);
            Assert.Contains(InGame + "\"Well done! Tap Next for the next lesson.\"", shows[2]);
            Assert.Contains(InGame + "\"Here comes the wind! Mind the wind when you swing.\"", shows[3]);
            Assert.Contains(InGame + "\"Well done! Tap Next to play a match.\"", shows[4]);
            Assert.Contains(InGame + "\"Mind the time limit of each turn!\"", shows[5]);
            // The match's pause popup skips the tutorial instead of quitting.
            Assert.Contains("PanelPopupPause(Clone)/m_BtnTutorialSkip sprite", shows[6]);
            Assert.DoesNotContain("PanelPopupPause(Clone)/m_BtnQuit sprite", shows[6]);
            Assert.Contains("PanelMain(Clone)/m_LabelUserName label", shows[7]);
            Assert.DoesNotContain("PanelInGameUI(Clone)", shows[7]);

            // The finished step went to the server, the next one is kept in PlayerPrefs.
            Assert.Equal(4, Prefs()["tutorialstep"].GetInt32());
            Assert.Contains("\"TutorialStep\":3", File.ReadAllText(m_playersFile));

            string later = RunStart("wait 500\nshow\nquit\n");
            Assert.Contains("PanelMain(Clone)/m_LabelUserName label", later);
            Assert.DoesNotContain("PanelInGameUI(Clone)", later);
        }

        [Fact]
        public void QuitInTheSecondStepResumesThereAtTheNextStart()
        {
            RunStart("wait 300\n" + Shots + Next + "wait 100\nquit\n");
            Assert.Equal(2, Prefs()["tutorialstep"].GetInt32());
            Assert.Contains("\"TutorialStep\":1", File.ReadAllText(m_playersFile));

            string output = RunStart("wait 500\nshow\nquit\n");
            Assert.Contains(InGame + "\"Here comes the wind! Mind the wind when you swing.\"", output);
            Assert.DoesNotContain("Welcome!", output);
        }
    }
}
