using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A runner is either the player (Controllable) or an AI driven by a NavMeshAgent; score counts the
/// followers it currently owns.
/// </summary>
public class Runner : MonoBehaviour
{
	public Color Colour = Color.red;
	public float Speed = 10f;
	public bool Controllable = false;
	public Hat Hat;
	public float CurrentSpeed = 0f;
	public Vector3 CurrentDirection = Vector3.zero;
	public float SpeedModifier = 0;
	public float score = 0; // number of followers I have

	[SerializeField]
	private GameObject avatar;
	[SerializeField]
	private TextMeshPro labelScore;

	private Transform target;
	private float startY;
	private Animator animator;

	/// <summary>
	/// Used for ranking; an AI with no followers reports 1 instead of 0, while stealing compares
	/// the raw score field.
	/// </summary>
	public float Score
	{
		get
		{
			float score = this.score;
			if (!Controllable) // the AI will always have +1 to score to add intensity
				if (this.score == 0) score = 1;
			return score;
		}
	}

	/// <summary>
	/// Player radius grows 1, 2, 3 with score 0, 1, 2+. AI radius is 1.25 times a value clamped to
	/// 2..3, so 2.5 at score 0 or 1 and 3.75 from score 2 up.
	/// </summary>
	private float aggroRadius
	{
		get
		{
			float baseRadius = Controllable ? 1f : 1.25f;
			float numberModifier = Controllable ? 1f : 2f;
			// Worked example for AI: score 0 gives clamp(1, 2, 3) = 2, so the radius is 2.5.
			float clampedScore = Mathf.Clamp(score + 1, numberModifier, 3);
			return clampedScore * baseRadius;
		}
	}

	public ControlMethod Controls;
	private Vector3 nextWaypoint; // AI target to move towards
	private SoundManager soundManager;

	private Vector2 touchDownPos;      // to determine swipe direction

	private float animBlendSpeed = 2f;  // The speed at which the running animation blends on and off
	private float fieldOfView = 359f;  // this is how far the AI looks behind them to identify those left behind

	private Rigidbody myRigidBody;
	private GameManager gameManager;
	private UIManager uiManager;
	private AudioSource audio;

	private void Start()
	{
		soundManager = GameObject.Find("Sound Manager").GetComponent<SoundManager>();
		gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
		uiManager = GameObject.Find("UI Manager").GetComponent<UIManager>();
		audio = GetComponent<AudioSource>();
		myRigidBody = GetComponent<Rigidbody>();
		startY = transform.position.y;
		animator = avatar.GetComponent<Animator>();

		// Runs before the repeating invokes so the AI has a waypoint on its first FixedUpdate.
		FindNextWaypoint();
		if (!target)
			target = GameObject.Find("Player").transform;

		// Method names are strings here, so renaming CheckForFollowers or FindNextWaypoint stops
		// these calls without a compile error.
		InvokeRepeating("CheckForFollowers", 1f, 0.25f);
		InvokeRepeating("FindNextWaypoint", 5f, 5f);

		if (Controllable)
		{
			Spawn();
		}
		else
		{
			// The agent exists only for AI runners; every agent access below is guarded by
			// !Controllable.
			agent = GetComponent<NavMeshAgent>();
			agent.speed = Speed;
		}

		if (Controllable)
			Controls = (ControlMethod)PlayerPrefs.GetInt("ControlMethod");
	}

	private void Spawn()
	{
		var playerSpawns = GameObject.FindGameObjectsWithTag("SpawnPointPlayer");
		// Random.Range with ints excludes the upper bound, so every index is valid; with no tagged
		// spawn points this throws.
		var position = playerSpawns[Random.Range(0, playerSpawns.Length)].transform.position;
		transform.position = position;
	}

	public void SetColour(Color colour)
	{
		Colour = colour;
		avatar.GetComponent<AvatarCustomiser>().SetBodyColour(Colour);
	}

	public void SetHat(Hat hat)
	{
		this.Hat = hat;
		avatar.GetComponent<AvatarCustomiser>().SetHat(this.Hat);
	}

	private void FixedUpdate()
	{
		// When the timer hits zero every runner freezes and its audio stops, and nothing after
		// this runs.
		if (gameManager.SecondsLeft <= 0)
		{
			animator.SetFloat("Speed", 0f);
			myRigidBody.velocity = Vector3.zero;
			if (!Controllable)
				agent.isStopped = true;
			audio.Stop();
			return;
		}

		if (Controllable)
		{
			HandleInput();
		}
		else
		{
			var distance = Vector3.Distance(transform.position, nextWaypoint);
			// if the AI gets too close to the waypoint, find a new one
			// if for some reason the AI ends up out of bounds, it will get very far away from the nav mesh
			// in this instance, find a new waypoint
			if (distance < 2f || distance > 100) // if the AI gets too close to the waypoint, find a new one
				FindNextWaypoint();

			// Eases SpeedModifier toward 1 so the run animation blends in rather than snapping.
			SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
			CurrentSpeed = Speed * SpeedModifier;
			var target = nextWaypoint;
			CurrentDirection = (target - transform.position).normalized;

			// looking at the target
			transform.LookAt(new Vector3(target.x, transform.position.y, target.z));

			agent.SetDestination(target);
		}

		// animation
		animator.SetFloat("Speed", SpeedModifier);

		// ui
		if (!Controllable)
		{
			labelScore.text = score.ToString();
			labelScore.gameObject.SetActive(score > 0);
		} 
		else
		{
			uiManager.UpdateScore(score);
		}

		uiManager.UpdatePlace();

	}

	/// <summary>
	/// Called at interval and checks for free walkers/followers in aggroradius
	/// </summary>
	private void CheckForFollowers()
	{
		if (gameManager.SecondsLeft <= 0) return;

		// Only followers flagged Ready can be claimed or stolen.
		RaycastHit[] hits = Physics.SphereCastAll(transform.position, aggroRadius, transform.right, aggroRadius);
		foreach (var hit in hits)
		{
			if (hit.transform.gameObject.tag == "Walker" ||
				hit.transform.gameObject.tag == "Follower")
			{
				Follower follower = hit.transform.gameObject.GetComponent<Follower>();
				if (follower.Ready)
				{
					if (follower.Master == null)
					{
						// break ends the scan after the first claim or steal, so at most one
						// follower changes hands per call (every 0.25 s).
						score++;
						follower.SetMaster(gameObject); // set myself as master -> I will have +1 score
						if (Controllable)
							soundManager.PlayFollower(true);
						break;
					}
					else
					{
						// A steal only happens from a strictly smaller raw score, so equal runners
						// never take from each other.
						if (follower.Master.GetComponent<Runner>().score < score) // if the master has less score than me...
						{
							if (follower.Master != gameObject)
							{
								// Only the player hears the loss sound; an AI losing a follower is
								// silent.
								if (follower.Master.name == "Player") // who cares about AI score
								{
									soundManager.PlayFollower(false);
								}
								if (Controllable)
									soundManager.PlayFollower(true);
								// The old master loses one and this runner gains one, so total
								// followers across runners stays the same.
								follower.Master.GetComponent<Runner>().score--;
								score++;
								follower.SetMaster(gameObject);
							}
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Handles player input. It has three control schemes: follow, keys, swipe
	/// </summary>
	private void HandleInput()
	{
		// Static pause flag; the velocity and speed are cleared so the player doesn't slide while
		// paused.
		if (GameManager.Paused || gameManager.SecondsLeft <= 0)
		{
			SpeedModifier = 0;
			myRigidBody.velocity = Vector3.zero;
			audio.Stop();
			return;
		}

		if (!audio.isPlaying)
		{
			audio.Play();
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit info;

		// get arrow key presses
		Vector3 direction = new Vector3(Input.GetAxisRaw("Horizontal"), 0, Input.GetAxisRaw("Vertical"));
		direction.Normalize();
		if (Controls == ControlMethod.FOLLOW && Input.GetMouseButton(0))
		{
			// CONTROL FOLLOW
			int layerMask = ~LayerMask.GetMask("Environment"); // exclude "Environment"
			// Environment is excluded so the cursor ray reaches the surface the player should head
			// toward.
			if (Physics.Raycast(ray, out info, 1000, layerMask))
			{
				SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
				CurrentSpeed = Speed * SpeedModifier;
				var target = info.point;
				CurrentDirection = (target - transform.position).normalized;
				myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);

				// lock Player to the ground
				transform.position = new Vector3(transform.position.x, startY, transform.position.z);

				// looking at the target
				transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
			}
		} 
		else if (Controls == ControlMethod.KEYS && direction.normalized != Vector3.zero)
		{
			//steer direction according to key movement
			// CONTROL ARROW KEYS
			CurrentDirection = direction;

			SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
			CurrentSpeed = Speed * SpeedModifier;

			myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);
			transform.rotation = Quaternion.LookRotation(CurrentDirection);
		}
		else if (Controls == ControlMethod.TOUCH && Input.touchCount > 0)
		{
			// CONTROL SWIPE
			Touch touch = Input.touches[0];
			// Swipe steering uses the offset from where the touch began, so a held finger keeps
			// the runner moving that way.
			if (touch.phase == TouchPhase.Began)
			{
				//save began touch 2d point
				touchDownPos = touch.position;
			}
			else
			{
				Vector2 direction2D = (touch.position - touchDownPos).normalized;
				CurrentDirection = new Vector3(direction2D.x, 0, direction2D.y);

				SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
				CurrentSpeed = Speed * SpeedModifier;

				myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);
				transform.rotation = Quaternion.LookRotation(CurrentDirection);
			}
		}
		else
		{
			// NOT MOVING ANYMORE
			SpeedModifier = Mathf.Lerp(SpeedModifier, 0, Time.deltaTime * animBlendSpeed * 2);
			// Easing down runs at double rate, so stopping settles faster than starting.
			myRigidBody.velocity = Vector3.zero;
			audio.Stop();
		}
	}

	NavMeshAgent agent = null;

	/// <summary>
	/// This is the AI function. Sets the target to get followers by physically calculating the best
	/// followers to seek. 
	/// </summary>
	private void FindNextWaypoint()
	{
		// Walkers inside a 20-unit sweep are taken nearest first; only free walkers with a clear
		// line become targets.
		var hits = Physics.SphereCastAll(transform.position, aggroRadius, transform.right, 20);
		List<RaycastHit> hitsList = new List<RaycastHit>(hits);
		hitsList = hitsList.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();
		foreach (var hit in hitsList)
		{
			if (hit.transform.gameObject.tag == "Walker" && HasLineOfSight(hit.transform))
			{
				nextWaypoint = hit.transform.position;
				return;
			}
		}

		// wander to following waypoints instead
		List<GameObject> waypointList = new List<GameObject>(GameObject.FindGameObjectsWithTag("Waypoint"));
		waypointList = waypointList.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();
		// Picks the 3rd or 4th nearest waypoint (indices 2 or 3) so the AI wanders ahead instead
		// of settling on the closest; needs at least four waypoints.
		nextWaypoint = waypointList[Random.Range(2, 4)].transform.position;
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = new Color(1, 0, 0, 0.25f);
		Gizmos.DrawSphere(transform.position, aggroRadius);
	}

	public bool HasLineOfSight(Transform other)
	{
		if (other == null)
			return false;

		var direction = other.position - transform.position;
		// The ray starts half a unit up from the pivot and stops at the target's distance.
		var raycasts = Physics.RaycastAll(transform.position + transform.up / 2, direction.normalized, Vector3.Distance(transform.position, other.position));
		foreach (var raycast in raycasts)
		{
			if (raycast.transform != transform && raycast.transform != other)
			{
				// Followers don't block sight; any other object between the two does.
				if (raycast.transform.gameObject.tag != "Follower")
				{
					return false;
				}
			}
		}
		return true;
	}

}
