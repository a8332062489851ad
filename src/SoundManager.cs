/*
 * Plays one-shot clips from this object's AudioSource: a gain or loss sound for followers and a
 * countdown tick. Start must run before any Play call.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	[SerializeField]
	private AudioClip followerGain;

	[SerializeField]
	private AudioClip followerLose;

	[SerializeField]
	private AudioClip countdownTick;

	private AudioSource audio;

	void Start()
	{
		audio = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void PlayFollower(bool gain)
	{
		audio.PlayOneShot(gain ? followerGain : followerLose);
	}

	public void PlayCountdownTick()
	{
		audio.PlayOneShot(countdownTick);
	}

}
