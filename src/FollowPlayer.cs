/*
 * Keeps the camera at offSet from the object named Player in x and z, keeping its own height
 * before the offset, and turns it to face the player every frame.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour 
{
    #region fields
   
    Transform player;
    float startCamSize;
    float camSize;

    [SerializeField] Vector3 offSet;
    #endregion

    #region methods
    void Start () 
	{
        player = GameObject.Find("Player").transform;
        transform.position = new Vector3(player.position.x, transform.position.y, player.position.z) + offSet;
    }

    // Update is called once per frame
    void Update () 
	{
        transform.position = new Vector3(player.position.x, transform.position.y, player.position.z) + offSet;
        transform.LookAt(player);
    }

    #endregion
}
