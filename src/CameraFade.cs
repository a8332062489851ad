using UnityEngine;

public class CameraFade : MonoBehaviour
{
	public Color FillColour;
	public bool MatchCameraColour;
	public bool In = true;
	public float FadeInDuration = 2.0f;
	public float FadeOutDuration = 0.5f;
	public int FadeOutWait;

	private GUIStyle m_BackgroundStyle = new GUIStyle();  // Style for background texture

	private Color m_CurrentScreenOverlayColor = new Color(0, 0, 0, 0);  // default starting color
	private Color m_TargetScreenOverlayColor = new Color(0, 0, 0, 0);  // default target color
	private Color m_DeltaColor = new Color(0, 0, 0, 0);  // the delta-color is basically the "speed / intensity" of the fade

	private Texture2D m_FadeTexture;  // texture that will overlay screen.
	private int m_FadeGUIDepth = -1000;  // make sure this texture is drawn on top of everything


	// This function is called as soon as the level is loaded, and the screen is blacked out
	// We use this to determine the alpha value of the screen, and set it to the appropriate value
	// Then we set the target alpha value, so the Scene resolves
	private void Awake()
	{
		// Set it for the beginning of the scene
		Time.timeScale = 1;

		// Set the texture so that it is the the size of the screen and covers it.
		m_CurrentScreenOverlayColor = new Color(0, 0, 0, 0);  // default starting color
		m_TargetScreenOverlayColor = new Color(0, 0, 0, 0);  // default target color
		m_DeltaColor = new Color(0, 0, 0, 0);  // the delta-color is basically the "speed / intensity" of the fade
		m_FadeGUIDepth = -1000;  // make sure this texture is drawn on top of everything

		// A 1x1 texture recoloured per frame and stretched over the whole screen serves as the
		// overlay.
		m_FadeTexture = new Texture2D(1, 1);
		m_BackgroundStyle.normal.background = m_FadeTexture;
		SetScreenOverlayColor(m_CurrentScreenOverlayColor);
	}

	void Start()
	{
		if (MatchCameraColour)
			FillColour = Camera.main.backgroundColor;

		if (In) FadeIn();
		else Invoke("FadeOut", FadeOutWait);
	}

	public void FadeIn()
	{
		SetScreenOverlayColor(FillColour); 
		// Fading in starts fully covered in FillColour and moves to the same colour at alpha 0.
		StartFade(new Color(FillColour.r, FillColour.g, FillColour.b, 0.0f), FadeInDuration);
	}

	public void FadeOut()
	{
		SetScreenOverlayColor(new Color(FillColour.r, FillColour.g, FillColour.b, 0)); 
		StartFade(FillColour, FadeOutDuration);
	}

	// handles the smooth-transition (fading)
	private void OnGUI()
	{
		// if the current color of the screen is not equal to the desired color: keep fading!
		if (m_CurrentScreenOverlayColor != m_TargetScreenOverlayColor)
		{
			// if the difference between the current alpha and the desired alpha is smaller than delta-alpha * deltaTime, then we're pretty much done fading:
			if (Mathf.Abs(m_CurrentScreenOverlayColor.a - m_TargetScreenOverlayColor.a) < Mathf.Abs(m_DeltaColor.a) * Time.deltaTime)
			{
				m_CurrentScreenOverlayColor = m_TargetScreenOverlayColor;
				SetScreenOverlayColor(m_CurrentScreenOverlayColor);
				// Only alpha is checked for completion; r, g and b move at the same rate toward
				// the target.
				m_DeltaColor = new Color(0, 0, 0, 0);
			}
			else
			{
				// if there's a difference in alpha-values, add to the current alpha value (gradually changes the alpha value, and therefore the color)
				SetScreenOverlayColor(m_CurrentScreenOverlayColor + m_DeltaColor * Time.deltaTime);
			}
		}

		// only draw the texture when the alpha value is greater than 0:
		if (m_CurrentScreenOverlayColor.a > 0)
		{
			GUI.depth = m_FadeGUIDepth;
			// Drawn 10 pixels past the top-left edge so no gap shows at the border.
			GUI.Label(new Rect(-10, -10, Screen.width + 10, Screen.height + 10), m_FadeTexture, m_BackgroundStyle);
		}
	}

	// sets the color of the screen overlay
	public void SetScreenOverlayColor(Color newScreenOverlayColor)
	{
		m_CurrentScreenOverlayColor = newScreenOverlayColor;
		m_FadeTexture.SetPixel(0, 0, m_CurrentScreenOverlayColor);
		// Apply uploads the pixel to the GPU; without it the overlay colour wouldn't change.
		m_FadeTexture.Apply();
	}

	// fades the alpha from it's current value, to a new one, over the specified time. Note that this function only changes the
	// _target_ alpha value; the actual fading (lerping of the alpha value) is done in the OnGUI() function.
	// Note that if the screen is currently fading (i.e. the current alpha value is not the same as the target value), then this function
	// will also take that into account.
	public void StartFade(Color newScreenOverlayColor, float fadeDuration)
	{
		// Only fade over time if the time supplied to this function is greater than 0
		if (fadeDuration <= 0)
		{
			// set the alpha of the overlay to the new value directly, do not fade over time:
			SetScreenOverlayColor(newScreenOverlayColor);
		}
		else
		{
			// set the target alpha for the overlay:
			m_TargetScreenOverlayColor = newScreenOverlayColor;
			// Worked example: alpha 1 to 0 over 2 s gives a delta of -0.5 per second.
			m_DeltaColor = (m_TargetScreenOverlayColor - m_CurrentScreenOverlayColor) / fadeDuration;
		}
	}
}
