/// <summary>
/// 单位锚点 (FigureUnitConfig anchors)
/// </summary>
public enum AnchorType
{
	Mid = 1,
	Top,
	TopLeft,
	TopRight,
	Left,
	Right,
}
