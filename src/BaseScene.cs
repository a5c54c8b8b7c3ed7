/*
 * Base IScene implementation that tracks load state: Init marks the scene loaded, DeInit clears
 * it, and UpdateProgress stores the value that Progress reports. Subclasses override these virtual
 * hooks.
 */
using System;

using UnityEngine;
using UnityFramework;
using UnityFramework.Runtime;
using UnityFramework.Platform;
using UnityFramework.Business;
using UnityFramework.Resource;
using UnityFramework.Scene;
using UnityFramework.Audio;

	class BaseScene : IScene
	{
		public BaseScene()
		{
		
		}
	
		#region IScene
		public string Name
		{
			get { return _name; }
		}
		
		public float Progress
		{
			get { return _progress; }
		}
		
		public bool Loaded
		{
			get { return _loaded; }
		}
		
		public virtual void Init()
		{
			_loaded = true;
		}
	
		public virtual void DeInit()
		{
			_loaded = false;
		}

		public virtual void UpdateProgress(float progress)
		{
			_progress = progress;
		}
		#endregion

		#region Field
		float _progress = 0;
		bool _loaded = false;
		/// <summary>
		/// Private and assigned nowhere else, so Name always returns an empty string.
		/// </summary>
		string _name = string.Empty;
		#endregion
	}
