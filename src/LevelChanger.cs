/*
 * FadeToLevel stores the scene name and fires the animator's FadeOut trigger, and OnFadeComplete
 * later loads that scene. The transitioning flag makes every later request a no-op.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelChanger : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	private string levelToLoad;
	private bool transitioning;

	// Update is called once per frame
	void Update()
	{
		
	}

	public void FadeToLevel(string levelName)
	{
		if (transitioning) return;
		transitioning = true;

		levelToLoad = levelName;
		animator.SetTrigger("FadeOut");
	}

	public void OnFadeComplete()
	{
		SceneManager.LoadScene(levelToLoad);
	}
}
