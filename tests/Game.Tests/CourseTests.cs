using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A match on the second stage's course, run from the start as a returning player with that stage
    /// open: the jewels and the pin down the line of the start, the item box on the second shot and its
    /// effect over its turns, the win on jewels; water and out of bounds.
    /// </summary>
    public class CourseTests : StartRun
    {
        const string Top = "PrefabManager/m_tfParent/PanelMiniGolfTop(Clone)/";
        const string MyBall = "GolfBallController/m_MyBall/m_Renderer at ";
        // An item box's effect on a ball: an effect on it, or its size.
        const string Effect = @"GolfBallController/m_(My|Opponent)Ball/(\w+\(Clone\) at|m_Renderer at .* size )";

        [Fact]
        public void TheJewelsScoreTheItemBoxActsForItsTurnsAndTheJewelsWinAMatchNoOneHolesIn()
        {
            SecondStageOpen();
            using (Session start = SecondStageMatch())
            {
                // Down the line of the start: a small jewel (1), the pin (2) and a big jewel (5).
                string drive = start.Show("drag 640 360 640 200\nwait 300\n");
                Assert.Contains(Top + "m_P1PlayerInfo/m_Point label \"8\"", drive);
                Assert.DoesNotContain("/Wealth/Big1/Gem", drive);

                // The item box shows from the second turn; the second shot down the line takes it.
                string box = MyTurn(start, 2);
                Assert.Contains("/ItemBox/Box1/ItemBox(Clone) at (1.0, 0.5, -42.5)", box);
                string taken = start.Show("drag 640 360 640 200\nwait 400\n");
                Assert.DoesNotContain("/ItemBox/Box1/ItemBox(Clone)", taken);
                Assert.Matches(Effect, taken);
                // It lasts its turn (the AI's too) and is gone at the next.
                Assert.DoesNotMatch(Effect, MyTurn(start, 3));

                // No one holes in: the jewels decide, a win.
                start.Show("drag 640 360 600 300\nwait 30\n");
                string result = start.Until("wait 60\n", s => s.Contains("PanelResult(Clone)/m_btnContinue"));
                Assert.Contains("PanelResult(Clone)/m_P1TotalScore label \"8\"", result);
                Assert.Contains("ended the AI match: Win", start.Output.ToString());
            }
        }

        [Fact]
        public void WaterAndOutOfBoundsPutTheBallBackWhereItWasShotAndTheStrokeCounts()
        {
            SecondStageOpen();
            using (Session start = SecondStageMatch())
            {
                // Into the pond: the ball sinks and is gone until the next turn.
                Assert.Matches(MyBall + @"\([0-9.]+, -", start.Until("drag 640 360 684 206\nwait 60\n", s => Regex.IsMatch(s, Regex.Escape(MyBall) + @"\([0-9.]+, -"), 5));
                Assert.Contains(MyBall + "(1.0, 0.2, 0.0)", MyTurn(start, 2));

                // Out of bounds by the right wall: back again, a third stroke.
                start.Show("drag 640 360 792 311\nwait 300\n");
                Assert.Contains(MyBall + "(1.0, 0.2, 0.0)", MyTurn(start, 3));
            }
        }
    }
}
