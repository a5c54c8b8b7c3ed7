// Stand-in for 2D Toolkit (headless): text mesh (text and color kept; there is no mesh to rebuild)
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;

	public void Commit()
	{
	}
}
