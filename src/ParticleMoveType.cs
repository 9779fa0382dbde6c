/// <summary>
/// Six particle movement modes; LeftUp is the zero default.
/// </summary>
public enum ParticleMoveType
{
	LeftUp,
	LeftUpSmall,
	RightUpSmall,
	Circle,
	ShapeExplode,
	Diamond
}
