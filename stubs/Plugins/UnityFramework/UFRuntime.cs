// Stand-in for UnityFramework's runtime helpers (headless): shared materials per texture and shader, instantiation
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework.Runtime
{
	/// <summary>Materials are made once per texture, shader and name and kept until ClearObjectPool.</summary>
	public static class UFRuntime
	{
		private static readonly Dictionary<string, Material> s_Materials = new Dictionary<string, Material>();

		public static Material GetMaterial(Texture tex, Shader shader)
		{
			return GetMaterial(tex, shader, null);
		}

		public static Material GetMaterial(Texture tex, Shader shader, string name)
		{
			string key = (tex ? tex.GetInstanceID() : 0) + "|" + (shader ? shader.name : string.Empty) + "|" + name;
			Material mat;
			if (!s_Materials.TryGetValue(key, out mat) || !mat)
			{
				mat = new Material(shader);
				mat.mainTexture = tex;
				if (name != null) mat.name = name;
				s_Materials[key] = mat;
			}
			return mat;
		}

		public static Object Instantiate(Object original)
		{
			return Object.Instantiate(original);
		}

		public static void ClearObjectPool()
		{
			foreach (Material mat in s_Materials.Values)
			{
				if (mat) Object.Destroy(mat);
			}
			s_Materials.Clear();
		}
	}
}
