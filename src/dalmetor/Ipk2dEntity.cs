/*
 * Declares one Init that takes a bundle name and a callback.
 */
using UnityEngine;
using System;

namespace dalmetor
{
	/// <summary>
	///根UI类，所有Panel直接或间接的继承该类 
	/// </summary>
	public interface Ipk2dEntity
	{
		void Init(string bundleName, Action finishLoadedHandler);
	}
}
