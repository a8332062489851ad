/*
 * Hides this button's lock image at Start once UnlockManager reports the colour numbered myNumber
 * as unlocked.
 */
using UnityEngine;

public class ColourButton : MonoBehaviour
{
	[SerializeField]
	private int myNumber;

	[SerializeField]
	private GameObject imageLock;

	void Start()
	{
		SetUp();
	}

	public void SetUp()
	{
		if (UnlockManager.IsColourUnlocked(myNumber))
		{
			imageLock.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
