/*
 * A crowd member that walks between waypoints until a runner recruits it through SetMaster, and
 * then trails that runner. Awake schedules ReadyUp after a random 0.5 to 0.825 seconds, and
 * SetMaster is ignored until then. FixedUpdate takes a direction and speed either from the
 * waypoint or from the master's Runner component, moves the Rigidbody and pins the height to the
 * starting Y. All movement stops once GameManager.SecondsLeft reaches zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Follower : MonoBehaviour
{
    [SerializeField] float walkSpeed = 0.75f;
    public GameObject Master;
    [SerializeField] GameObject avatar;
    [SerializeField] GameObject exclamation;
    float startY;
    Animator animator;

    private Vector3 nextWaypoint;
    public bool Ready;
    GameManager gameManager;

    private float desiredDistance;

    // Start is called before the first frame update
    void Awake()
    {
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
        startY = transform.position.y;
        animator = avatar.GetComponent<Animator>();
        avatar.GetComponent<AvatarCustomiser>().SetBodyColour(Color.white);
        FindNextWaypoint();
        exclamation.SetActive(false);
        Invoke("ReadyUp", Random.Range(0.5f, 0.825f));
    }

    void FixedUpdate()
    {
        if (gameManager.SecondsLeft <= 0)
        {
            animator.SetFloat("Speed", 0);
            return;
        }

        Vector3 direction = Vector3.zero;
        bool move = false;
        float speed = 0;

        Vector3 target = Vector3.zero;

        if (Master != null)
        {
            target = Master.transform.position;

            // Distance bands are measured from desiredDistance. Beyond +2 the follower heads
            // straight for the master at the runner's Speed. Between +1 and +2 it copies the
            // master's current speed, direction and rotation. Within +1 it stands still but
            // animates in step with the master.
            if (Vector3.Distance(transform.position, Master.transform.position) > desiredDistance + 2f)
            {
                speed = Master.GetComponent<Runner>().Speed;
                direction = (Master.transform.position - transform.position).normalized;
                transform.LookAt(new Vector3(Master.transform.position.x, transform.position.y, Master.transform.position.z));

                // From +2 up to +2.1 it only turns to face the master and plays the idle
                // animation.
                if (Vector3.Distance(transform.position, Master.transform.position) > desiredDistance + 2.1f)
                {
                    move = true;
                    animator.SetFloat("Speed", 1);
                }
                else
                {
                    animator.SetFloat("Speed", 0);
                }
            }
            else if (Vector3.Distance(transform.position, Master.transform.position) > desiredDistance + 1f)
            {
                speed = Master.GetComponent<Runner>().CurrentSpeed;
                direction = Master.GetComponent<Runner>().CurrentDirection;
                transform.rotation = Master.transform.rotation;
                move = true;
                animator.SetFloat("Speed", Master.GetComponent<Runner>().SpeedModifier);
            }
            else
            {
                animator.SetFloat("Speed", Master.GetComponent<Runner>().SpeedModifier);
            }
        }
        else
        {
            float dist = Vector3.Distance(transform.position, nextWaypoint);
            // A new waypoint is chosen when this one is within 5 units or more than 50 units away.
            if (dist < 5 || dist > 50)
            {
                FindNextWaypoint();
            }
            target = nextWaypoint;
            direction = (nextWaypoint - transform.position).normalized;
            transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
            move = true;
            speed = walkSpeed;
            animator.SetFloat("Speed", 0.2f);
        }

        if (move)
        {
            GetComponent<Rigidbody>().MovePosition(transform.position + direction * speed * Time.deltaTime);
            // Keeps the follower at the height it spawned at.
            transform.position = new Vector3(transform.position.x, startY, transform.position.z);
        }
    }

    void ReadyUp()
    {
        Ready = true;
    }

    public void SetMaster(GameObject master)
    {
        if (!Ready)
        {
            return;
        }

        Master = master;
        avatar.GetComponent<AvatarCustomiser>().SetBodyColour(master.GetComponent<Runner>().Colour);
        avatar.GetComponent<AvatarCustomiser>().SetHat(master.GetComponent<Runner>().Hat);
        exclamation.GetComponent<Renderer>().material.color = master.GetComponent<Runner>().Colour;
        ShowExclamation();
        // With this tag it is no longer counted by GameManager.SpawnFollowers, which counts
        // objects tagged Walker.
        gameObject.tag = "Follower";
        // The follow distance is a quarter of the distance at recruitment. Picked up 12 units
        // away, desiredDistance is 3, so it chases beyond 5 and starts moving beyond 5.1.
        desiredDistance = Vector3.Distance(transform.position, master.transform.position) / 4f;
    }

    void ShowExclamation()
    {
        // Cancelling the pending hide first means a repeated recruit keeps the mark showing for a
        // full second after the latest call.
        CancelInvoke("HideExclamation");
        exclamation.SetActive(true);
        Invoke("HideExclamation", 1.0f);
    }

    void HideExclamation()
    {
        exclamation.SetActive(false);
    }

    void FindNextWaypoint()
    {
        List<GameObject> waypoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("Waypoint"));
        waypoints = waypoints.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();
        // Heads for the fourth-nearest Waypoint, not the nearest. The scene needs at least four
        // objects tagged Waypoint, or this index throws.
        nextWaypoint = waypoints[3].transform.position;
    }
}
