/*
 * References for one equipment entry: icon, name label and a sprite.
 */
using UnityEngine;

public class EquipExibitionItemScript : MonoBehaviour
{
    public ItemIconScript Icon;
    public UILabel EquipName;
    public UISprite None;
}
