/// <summary>
/// Arcade level: a PuyoLevel built with the game, adding nothing.
/// </summary>
public class PuyoLevelArcade : PuyoLevel
{
	public PuyoLevelArcade(PuyoGame game) : base(game)
	{
	}
}
