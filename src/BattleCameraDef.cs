    
/// <summary>
/// Unity layer numbers used for the battle cameras.
/// </summary>
class BattleCameraDef 
{
	/// <summary>
	/// 普通的2d场景, 比如战斗场景, 角色等
	/// </summary>
	public const int LAYER_UI_2D = 8;
	
	/// <summary>
	/// 覆盖在场景上的UI, 比如黑色额背景, 不能挡住战斗数字
	/// </summary>
	public const int LAYER_UI_2D_UP = 9;
	
	/// <summary>
	/// 最上层的显示层, 主要用于战斗数字显示等
	/// </summary>
	public const int LAYER_UI_2D_VIEW = 10;

	/// <summary>
	/// 战斗内部的表现场景, 比如战斗特效
	/// </summary>
	public const int LAYER_TK_2D_UI = 15;
}
