/// <summary>
/// Values of a stage map's Scene column (ReferenceTable.CRefStageMap.Scene): PlayGame is a map
/// played as a golf round.
/// </summary>
public enum EOutOfGameScene
{
    PlayGame = 1,
}
