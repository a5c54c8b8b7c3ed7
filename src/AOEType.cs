/// <summary>
/// 范围类型 (TargetSelectorConfig.AOEType)
/// </summary>
public enum AOEType
{
	Circle = 1,				//圆形范围
	Single,					//单体
	Range,					//矩形范围
}
