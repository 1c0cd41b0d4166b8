// Stand-in for NGUI, the UI library the game draws with: only the members the game's code
// calls. Nothing is drawn; each widget keeps its state for the host to print.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public UIAtlas atlas;
	float fFill = 1f;

	/// <summary>Clamped to 0..1, as NGUI does.</summary>
	public float fillAmount
	{
		get { return fFill; }
		set { fFill = Math.Clamp(value, 0f, 1f); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIAtlas : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix;
}

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	/// <summary>1 after PlayForward, -1 after PlayReverse.</summary>
	public int direction = 1;

	public void PlayForward()
	{
		direction = 1;
		enabled = true;
	}

	public void PlayReverse()
	{
		direction = -1;
		enabled = true;
	}
}

public class TweenPosition : UITweener
{
}

public class TweenAlpha : UITweener
{
}

/// <summary>No frames pass here: enabling it gives the widget its end colour at once.</summary>
public class TweenColor : UITweener
{
	public Color to = Color.white;

	public override bool enabled
	{
		get { return base.enabled; }
		set
		{
			base.enabled = value;
			if (value && gameObject != null && GetComponent<UIWidget>() != null)
			{
				GetComponent<UIWidget>().color = to;
			}
		}
	}
}
