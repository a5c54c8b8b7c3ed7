/*
 * Tags a GameObject with a reference name, a script name and an array index. It also reports live
 * which NGUI components and camera sit on the same object, so other code can find widgets by tag.
 */
using UnityEngine;

[AddComponentMenu("NGUI_EX/NGUI Ref Tag")]
public class NGUIRefInfo : MonoBehaviour
{
    public bool RefGameObject = false;

    [SerializeField]
    private string refName = string.Empty;
    /// <summary>
    /// UseObjName defaults to true, so the getter returns the GameObject's name and ignores the
    /// stored refName until it is cleared. The setter always stores.
    /// </summary>
    public string RefName
    {
        set { refName = value; } get { return UseObjName ? gameObject.name : refName; }
    }

    public string RefScript     = string.Empty;
    public bool UseObjName = true;

    /// <summary>
    /// Each Ref flag is recomputed with GetComponent on every read, so it follows components added
    /// or removed at runtime.
    /// </summary>
    public bool RefCamera
    {
        get { return gameObject.GetComponent<Camera>() != null; }
    }
    public bool RefUIEventListener
    {
        get { return gameObject.GetComponent<UIEventListener>() != null; }
    }
    public bool RefUILabel
    {
        get { return gameObject.GetComponent<UILabel>() != null; }
    }
    public bool RefUIInput
    {
        get { return gameObject.GetComponent<UIInput>() != null; }
    }
    public bool RefUISlicedSprite
    {
        get { return gameObject.GetComponent<UISlicedSprite>() != null; }
    }
    public bool RefUISprite
    {
        get { return gameObject.GetComponent<UISprite>() != null; }
    }
    public bool RefUITexture
    {
        get { return gameObject.GetComponent<UITexture>() != null; }
    }
    public bool RefUISlider
    {
        get { return gameObject.GetComponent<UISlider>() != null; }
    }
    public bool RefUICheckbox
    {
        get { return gameObject.GetComponent<UICheckbox>() != null; }
    }
    public bool RefUIGrid
    {
        get { return gameObject.GetComponent<UIGrid>() != null; }
    }
    public bool RefUITable
    {
        get { return gameObject.GetComponent<UITable>() != null; }
    }
    public bool RefUIPopupList
    {
        get { return gameObject.GetComponent<UIPopupList>() != null; }
    }
    public bool RefUIDraggablePanel
    {
        get { return gameObject.GetComponent<UIDraggablePanel>() != null; }
    }

    public int refArrayIndex = -1;
}
