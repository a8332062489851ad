using System;
using UnityEngine;
//This script is kind of special. It sets a shader property to be more transparent over time, then when the script is no longer being called it gets visible again over time
public class AutoTransparent : MonoBehaviour
{
	#region fields
	/// <summary>
	/// Saved on the first BeTransparent call and put back once the object is fully opaque again.
	/// </summary>
	Shader m_OldShader = null;
	Color m_OldColor = Color.black;
	float m_Transparency = 0.3f;
	/// <summary>
	/// Lowest alpha the object reaches while it is being looked through.
	/// </summary>
	const float m_TargetTransparency = 0.85f;
	const float m_FallOff = 0.1f;
	bool invisible = false;
	DateTime lastInvisible = DateTime.Now;
	#endregion

	#region methods
	void Start()
	{
		BeTransparent();
	}

	/// <summary>
	/// The alpha rises back towards 1 every frame, so the object only stays see-through while
	/// BeTransparent keeps being called.
	/// </summary>
	void Update()
	{
		if (GetComponent<Renderer>() != null)
		{
			// Below 1 the alpha shader is forced back on every frame; at 1 or above the saved
			// shader is restored.
			if (m_Transparency < 1.0f)
			{
				GetComponent<Renderer>().material.shader = Resources.Load("Shaders/Alpha-Diffuse") as Shader;
				Color tempColor = GetComponent<Renderer>().material.color;
				tempColor.a = m_Transparency;
				GetComponent<Renderer>().material.color = tempColor;
			}
			else
			{
				GetComponent<Renderer>().material.shader = m_OldShader;
			}
		}

		//Increment the transparency level by a set amount. 
		m_Transparency += ((1.0f - m_TargetTransparency) * Time.deltaTime) / m_FallOff;

		var diff = DateTime.Now - lastInvisible;
		// One second after the last BeInvisible call the renderers are shown again.
		if (diff.TotalMilliseconds >= 1000)
		{
			BeVisible();
		}
	}

	public void BeTransparent()
	{
		//Target transparency is the highest possible transparency we will make the object
		m_Transparency = m_TargetTransparency;

		//If the original shader has not been stored yet, remember it
		if (m_OldShader == null)
		{
			m_OldShader = GetComponent<Renderer>().material.shader;
		}
	}

	//Function to make an object invisible
	public void BeInvisible()
	{
		// The flag stops renderers being hidden again on repeated calls, but lastInvisible is
		// still refreshed.
		if (!invisible)
		{
			//Loop though all renderers on objects and hide them
			foreach (Renderer r in transform.GetComponentsInChildren(typeof(Renderer)))
			{
				r.enabled = false;
			}
		}

		invisible = true;
		lastInvisible = DateTime.Now;
	}

	void BeVisible()
	{
		if (!invisible)
		{
			//Loop though all renderers on objects and show them
			foreach (Renderer r in transform.GetComponentsInChildren(typeof(Renderer)))
			{
				r.enabled = true;
			}
		}

		invisible = false;

	}
	#endregion
}
