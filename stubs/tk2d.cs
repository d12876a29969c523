// Stand-in for 2D Toolkit (tk2d), an outside Unity asset: the text, sprite and clipped sprite that UIManager sets.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text;

	public void Commit() { }
}

public class tk2dSprite : MonoBehaviour
{
	public Color color = new Color(1, 1, 1, 1);
	public string spriteName;

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dClippedSprite : MonoBehaviour
{
	public Rect ClipRect;
}
