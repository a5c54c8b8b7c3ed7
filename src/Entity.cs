/*
 * Component base that wraps a GameObject's Transform in short properties. Every position setter,
 * including the single-axis ones, ends in the aPostion or aLocalPostion setter. Those setters call
 * the virtual SetOtherRelativePos hook, so a subclass can move related objects after its own move.
 * Rotation, scale, parent and layer setters do not call the hook.
 */
using UnityEngine;

public class Entity : MonoBehaviour
{
	
	public Transform aTrans
	{
		get { return this.transform; }
	}
	
	public GameObject aObj
	{
		get { return this.gameObject; }
	}
	
	/// <summary>
	/// Gets or sets the a local postion.
	/// </summary>
	/// <value>The a postion.</value>
	public Vector3 aLocalPostion
	{
		get { return this.transform.localPosition; }
		// Every local position write, including aLocalX, aLocalY and aLocalZ, passes through here
		// and fires the hook.
		set { this.transform.localPosition = value; SetOtherRelativePos(this); }
	}
	
	/// <summary>
	/// Gets or sets the a postion.
	/// </summary>
	/// <value>The a postion.</value>
	public virtual Vector3 aPostion
	{
		get { return this.transform.position; }
		// The property is virtual, so an override that bypasses this setter also bypasses the hook
		// for aX, aY and aZ.
		set { this.transform.position = value; SetOtherRelativePos(this); }
	}
	
	public Vector3 aEluerAngle
	{
		get { return this.transform.localEulerAngles; }
		set { this.transform.localEulerAngles = value; }
	}
	
	public Vector3 aLocalScale
	{
		get { return aTrans.localScale; }
		set { aTrans.localScale = value; }
	}
	
	public Transform aParent
	{
		get { return aTrans.parent; }
		set { aTrans.parent = value; }
	}
	
	/// <summary>
	/// Write-only; NGUITools.SetLayer sets the layer on the object and all of its children.
	/// </summary>
	public int aLayer
	{
		set { NGUITools.SetLayer(this.gameObject, value); }
	}

	public float aLocalZ
	{
		// Each single-axis setter reads the current position and rebuilds it with one component
		// replaced. Example: aLocalZ = 5 on (1,2,3) gives (1,2,5).
		set { this.aLocalPostion = new Vector3(this.aLocalPostion.x, this.aLocalPostion.y, value); }
	}
	
	public float aZ
	{
		get { return this.aPostion.z; }
		set { this.aPostion = new Vector3(this.aPostion.x, this.aPostion.y, value); }
	}
	
	public float aLocalY
	{
		get { return this.aLocalPostion.y; }
		set { this.aLocalPostion = new Vector3(this.aLocalPostion.x, value, this.aLocalPostion.z); }
	}
	
	public float aY
	{
		get { return this.aPostion.y; }
		set { this.aPostion = new Vector3(this.aPostion.x, value, this.aPostion.z); }
	}
	
	
	public float aLocalX
	{
		get { return this.aLocalPostion.x; }
		set { this.aLocalPostion = new Vector3(value, this.aLocalPostion.y, this.aLocalPostion.z); }
	}
	
	public float aX
	{
		get { return this.aPostion.x; }
		set { this.aPostion = new Vector3(value, this.aPostion.y, this.aPostion.z); }
	}
	
	public float aLocalScaleX
	{
		get { return this.aLocalScale.x; }
		set { this.aLocalScale = new Vector3(value, this.aLocalScale.y, this.aLocalScale.z); }
	}
	
	public float aLocalScaleY
	{
		get { return this.aLocalScale.y; }
		set { this.aLocalScale = new Vector3(this.aLocalScale.x, value, this.aLocalScale.z); }
	}
	

	public bool aIsActive
	{
		// Reads activeInHierarchy, so it can still be false after setting true while a parent is
		// inactive.
		get { return this.gameObject.activeInHierarchy; }
		set { this.gameObject.SetActive(value); }
	}

	/// <summary>
	/// 会修改的其他相关物体的位置调整, 也可能是不是相关物体调整, 比如 unit 调整其effect等
	/// </summary>
	public virtual void SetOtherRelativePos(Entity entity)
	{
		// The default does nothing; the argument is the entity that moved.
		return;
	}
}
