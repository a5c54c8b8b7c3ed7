/*
 * Static helpers for battle units and scene objects. One checks that a collection holds a value
 * and logs an error when it does not. Two read a unit's configured anchor point, either raw or
 * scaled. One resets a GameObject's local transform and activates it. The anchor helpers take the
 * anchor as an int and cast it to AnchorType, so callers can pass stored numbers straight in.
 */
using System.Collections;
using Framework;
using UnityEngine;

internal class OtherUtil
{
    //check the member is contained in the collection.
    public static bool CheckCollectionContain(ICollection collection, object obj)
    {
        // Only IList and IDictionary are checked, and any other ICollection falls through to true.
        // For a dictionary, obj is tested as a key, not as a value.
        if (collection is IList)
        {
            IList list = collection as IList;
            if (list.Contains(obj) == false)
            {
                Debug.LogError("the list not contain the value :" + obj.ToString());
                return false;
            }
        }
        else if (collection is IDictionary)
        {
            IDictionary dictionary = collection as IDictionary;
            if (dictionary.Contains(obj) == false)
            {
                Debug.LogError("the dictionary not contain the key :" + obj.ToString());
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Scales the configured anchor by the unit's x scale alone, for both axes. For example, if
    /// GetVec2 yields (0, 40) and the x scale is 1.5, the offset is (0, 60). An int matching none
    /// of the six cases gives Vector2.zero.
    /// </summary>
    public static Vector2 GetUnitAnchorOffset(BevUnit unit, int anchorType)
    {
        switch ((AnchorType) anchorType)
        {
            case AnchorType.Mid:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.midAnchor) * unit.BattleUnitScale.x;

            case AnchorType.Top:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.topAnchor) * unit.BattleUnitScale.x;

            case AnchorType.TopLeft:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.topLeftAnchor) * unit.BattleUnitScale.x;

            case AnchorType.TopRight:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.topRightAnchor) * unit.BattleUnitScale.x;

            case AnchorType.Left:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.leftAnchor) * unit.BattleUnitScale.x;

            case AnchorType.Right:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.rightAnchor) * unit.BattleUnitScale.x;

            default:
                return Vector2.zero;
        }
    }

    /// <summary>
    /// Same lookup as GetUnitAnchorOffset but unscaled, so it reflects the configuration rather
    /// than the unit's current size; unmatched values also give Vector2.zero.
    /// </summary>
    public static Vector2 GetUnitAnchor(BevUnit unit, int anchorType)
    {
        switch ((AnchorType)anchorType)
        {
            case AnchorType.Mid:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.midAnchor);
            case AnchorType.Top:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.topAnchor);
            case AnchorType.TopLeft:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.topLeftAnchor);
            case AnchorType.TopRight:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.topRightAnchor);
            case AnchorType.Left:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.leftAnchor);
            case AnchorType.Right:
                return MathUtil.GetVec2(unit.aFigureUnitCnf.rightAnchor);
            default:
                return Vector2.zero;
        }
    }

    //normal game object and make it active
    public static void NormalGameObj(GameObject obj)
    {
        // All values are local, so the result is relative to whatever parent the object has when
        // this is called.
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
    }
}
