using UnityEngine;

/// <summary>
/// Added to a unit when it dies: moves the corpse to the dead layer, behind the living units.
/// </summary>
public class UnitDeadScript : MonoBehaviour
{
	void Start()
	{
		Vector3 pos = transform.position;
		transform.position = new Vector3(pos.x, pos.y, LayerMgr.GetLayer(LayerMgr.TK_UNIT_DEAD, pos.y));
		NGUITools.SetLayer(gameObject, LayerMgr.TK_UNIT_DEAD);
	}
}
