/// <summary>
/// Plain data holder for two integer defense values of a ball.
/// </summary>
public class BallSkillInfo
{
    public int BombDefense;
    public int BallDefense;
}
