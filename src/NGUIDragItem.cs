/*
 * Forwards NGUI press and drag events from a pooled item, through SendMessage, to the object in
 * m_DragEffect, which NGUIDragIcon sets to itself for its Press and Drag handlers.
 */
using UnityEngine;

public class NGUIDragItem : MonoBehaviour {

	public Transform m_DragEffect;
	
	void OnPress(bool isPressed)
	{
		if (enabled && NGUITools.GetActive(gameObject) && m_DragEffect != null)
		{
			m_DragEffect.gameObject.SendMessage("Press", isPressed, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && m_DragEffect != null)
		{
			m_DragEffect.gameObject.SendMessage("Drag", delta, SendMessageOptions.DontRequireReceiver);
		}
	}
}
