// Stand-in for NGUI (a paid Unity package): the widgets the scripts read and write.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int height;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture2D mainTexture;
}

public class UISlider : MonoBehaviour
{
	/// <summary>
	/// Not clamped to 0..1 here, unlike NGUI.
	/// </summary>
	public float value;
}
