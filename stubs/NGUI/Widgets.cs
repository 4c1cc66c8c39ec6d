// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UISpriteData, UIPanel, UIDrawCall; NGUI not rebuilt): nothing is drawn, each widget keeps its text, sprite name, colour, alpha, fill and size.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// The object this rect is anchored to (SetAnchor stretches it over the target on all sides).
	/// </summary>
	public Transform anchorTarget { get; private set; }

	public abstract float alpha { get; set; }

	public void SetAnchor(GameObject aTarget)
	{
		anchorTarget = aTarget != null ? aTarget.transform : null;
	}
}

public class UIWidget : UIRect
{
	private Color mColor = Color.white;
	private int mWidth = 100;
	private int mHeight = 100;

	/// <summary>
	/// Alpha is the colour's alpha.
	/// </summary>
	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	/// <summary>
	/// Left, bottom, right, top edges relative to the pivot, which is the centre.
	/// </summary>
	public Vector4 drawingDimensions
	{
		get { return new Vector4(-mWidth * 0.5f, -mHeight * 0.5f, mWidth * 0.5f, mHeight * 0.5f); }
	}
}

public class UILabel : UIWidget
{
	private string mText = string.Empty;
	private Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}
}

public abstract class UIBasicSprite : UIWidget
{
	private float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
	}
}

public class UISpriteData
{
	public string name;
}

public class UISprite : UIBasicSprite
{
	private string mSpriteName = string.Empty;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? string.Empty; }
	}

	/// <summary>
	/// No atlas is loaded, so every named sprite counts as present; null when no name is set.
	/// </summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mSpriteName.Length == 0)
		{
			return null;
		}
		UISpriteData data = new UISpriteData();
		data.name = mSpriteName;
		return data;
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None = 0,
		TextureMask = 1
	}
}

public class UIPanel : UIRect
{
	private float mAlpha = 1f;

	public UIDrawCall.Clipping clipping { get; set; }
	public Texture2D clipTexture { get; set; }

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = System.Math.Clamp(value, 0f, 1f); }
	}
}
