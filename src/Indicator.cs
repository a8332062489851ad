/*
 * Keeps a screen-space marker pointing at an off-screen runner. Each frame it shows the runner's
 * score, projects the target to screen coordinates and pins the marker inside the screen edge. The
 * marker only shows while the target is off-screen, less than a screen height from the centre, and
 * has a score above zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Indicator : MonoBehaviour
{
	[SerializeField]
	private Transform target;

	[SerializeField]
	private GameObject container;

	[SerializeField]
	private Image colourCircle;

	[SerializeField]
	private TextMeshProUGUI labelScore;

	private float maxDistance = Screen.height;
	private Runner runner;
	private Transform player;

	void Start()
	{
		runner = target.gameObject.GetComponent<Runner>();
		player = GameObject.Find("Player").transform;
		// Reads the colour 0.1 seconds later rather than now, so a colour set on the runner after
		// this Start still reaches the circle.
		Invoke("SetColour", 0.1f);
	}

	void SetColour()
	{
		colourCircle.color = runner.Colour;
	}

	void Update()
	{
		labelScore.text = runner.score.ToString();

		Vector3 point = Camera.main.WorldToScreenPoint(target.position);
		float distance = Vector3.Distance(point, new Vector3(Screen.width / 2, Screen.height / 2));
		container.SetActive(!IsOnScreen(point) && distance < maxDistance && runner.score > 0);

		float padding = 50;
		// A negative z means the point lies behind the camera, so the whole vector is mirrored
		// before clamping.
		if (point.z < 0)
		{
			// camera is behind target
			point *= -1f;
		}

		// clamp values to boundaries
		if (point.x < 0)
			point = new Vector3(padding, point.y, point.z);
		if (point.x > Screen.width)
			point = new Vector3(Screen.width - padding, point.y, point.z);
		if (point.y < 0)
			point = new Vector3(point.x, padding, point.z);
		if (point.y > Screen.height)
			point = new Vector3(point.x, Screen.height - padding, point.z);

		// pass in to UI position
		transform.position = point;
	}

	private bool IsOnScreen(Vector3 input)
	{
		return !(input.x > Screen.width)
			&& !(input.x < 0)
			&& !(input.y > Screen.height)
			&& !(input.y < 0);
	}
}
