using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The obstacles and course parts of the second stage's map (its left half), run from the start as
    /// a returning player with the second stage open: in each match the first shot, from the start,
    /// meets one part, and the next turn's shot, from where that left the ball, another.
    /// </summary>
    public class CourseObstacleTests : StartRun
    {
        const string MyBall = "GolfBallController/m_MyBall/m_Renderer at ";
        const string Dynamite = "Obstacle/Dynamite/Dynamite(Clone)/m_ModelObject[0]";

        [Fact]
        public void ShotsFromTheStartMeetEachObstacleAndCoursePart()
        {
            SecondStageOpen();

            // The cannon catches the ball, holds it raised at its fire point and fires it on along its
            // line; a shot west from there lands on the bridge by the wall, which throws it along the wall.
            using (Session start = SecondStageMatch())
            {
                List<Vector3> cannon = Shoot(start, Aim(56f, 160f));
                Assert.Contains(cannon, p => Vector3.Distance(p, new Vector3(-10.2f, 0.5f, -7.6f)) < 0.3f);
                Assert.True(cannon.Last().x < -13f, "not fired on: " + cannon.Last());
                Vector3 at = NextTurn(start);
                List<Vector3> bridge = Shoot(start, Toward(at, at + new Vector3(-1f, 0f, 0f)));
                Vector3 wall = bridge.First(p => p.x < -23f);
                Assert.True(bridge.Last().z < wall.z - 2f, "not thrown along the wall: " + bridge.Last());
            }

            // The dynamite blows the ball back toward the start and is gone; from there the arc mover
            // takes it in and sends it far down the course.
            using (Session start = SecondStageMatch())
            {
                List<Vector3> dynamite = Shoot(start, Aim(120.5f, 80f));
                Assert.True(Vector3.Distance(dynamite.Last(), new Vector3(1f, 0.2f, 0f)) < 8f, "not blown back: " + dynamite.Last());
                Assert.DoesNotContain(Dynamite, start.Show(""));
                List<Vector3> arc = Shoot(start, Toward(NextTurn(start), new Vector3(-3.2f, 0f, 5.2f)));
                Assert.True(arc.Last().z < -30f, "not sent down the course: " + arc.Last());
            }

            // The ball resting on the rotating ground is carried round while the AI plays; from there
            // the chute's start launches it on along the chute.
            using (Session start = SecondStageMatch())
            {
                Vector3 rested = Shoot(start, Aim(77f, 60f)).Last();
                Vector3 carried = NextTurn(start);
                Assert.True(Vector3.Distance(rested, carried) > 0.5f, "not carried: " + rested + " " + carried);
                List<Vector3> chute = Shoot(start, Toward(carried, new Vector3(-10.28f, 0f, -4.1f)));
                Assert.True(chute.Last().x < -15f, "not launched along the chute: " + chute.Last());
            }

            // The tornado lifts the rolling ball round its middle before it throws it out.
            using (Session start = SecondStageMatch())
            {
                List<Vector3> tornado = Shoot(start, Aim(47.5f, 160f));
                Assert.Contains(tornado, p => p.y > 1.5f && Vector3.Distance(new Vector3(p.x, 0f, p.z), new Vector3(-7.11f, 0f, -7.43f)) < 2.5f);
            }
        }

        /// <summary>The ball's place at the player's second turn.</summary>
        static Vector3 NextTurn(Session start)
        {
            return Ball(MyTurn(start, 2));
        }

        /// <summary>The drag, then the ball's places every half second for eight seconds.</summary>
        static List<Vector3> Shoot(Session start, string drag)
        {
            start.Show(drag);
            return Enumerable.Range(0, 16).Select(i => Ball(start.Show("wait 30\n"))).ToList();
        }

        /// <summary>A drag from the ball that shoots at the angle (degrees from straight down the course
        /// toward the left), as long as the length (pixels).</summary>
        static string Aim(float angle, float length)
        {
            double rad = angle * System.Math.PI / 180.0;
            return Drag((float)-System.Math.Sin(rad) * length, (float)-System.Math.Cos(rad) * length);
        }

        /// <summary>The shortest drag from the ball at one place toward another.</summary>
        static string Toward(Vector3 from, Vector3 to)
        {
            Vector3 dir = new Vector3(to.x - from.x, 0f, to.z - from.z).normalized * 40f;
            return Drag(dir.x, dir.z);
        }

        static string Drag(float x, float y)
        {
            return string.Format(CultureInfo.InvariantCulture, "drag 640 360 {0:0.0} {1:0.0}\n", 640f + x, 360f + y);
        }

        static Vector3 Ball(string shown)
        {
            Match m = Regex.Match(shown, Regex.Escape(MyBall) + @"\(([-0-9.]+), ([-0-9.]+), ([-0-9.]+)\)");
            Assert.True(m.Success, "no ball shown");
            return new Vector3(Parse(m.Groups[1].Value), Parse(m.Groups[2].Value), Parse(m.Groups[3].Value));
        }

        static float Parse(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
