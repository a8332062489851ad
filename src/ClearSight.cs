using UnityEngine;
//This script controls the auto transparent shaders of objects if they block your view
public class ClearSight : MonoBehaviour 
{
	#region fields
	/// <summary>
	/// Must be assigned; Update reads its position every frame.
	/// </summary>
	public Transform target; //The target the camera should be looking at
	#endregion

	#region methods
	void Update ()
	{		
		// The ray stops at the target's distance, so objects behind the target are ignored.
		float distance = Vector3.Distance(transform.position, target.position);
		
		//Raycast all objects between the camera and the target, and store them in an array
		RaycastHit[] hitObjects = Physics.RaycastAll(transform.position, (target.position - transform.position).normalized, distance);
		
		//Loop through any object the raycast collides with that has a render
		foreach (RaycastHit tempHit in hitObjects)
		{
			//For each object we hit, speak the automatic transparency script to change the alpha of the object to be more transparent so the player can see through
			if (tempHit.transform.gameObject.tag == "SeeThrough")
			{
				// Only objects tagged SeeThrough that have both a Renderer and an AutoTransparent
				// script are faded.
				Renderer tmpRenderer = tempHit.collider.GetComponent<Renderer>();
				if (tmpRenderer == null)
					continue;

				AutoTransparent tmpScript = tmpRenderer.GetComponent<AutoTransparent>();
				if (tmpScript != null)
					tmpScript.BeTransparent();
			}
		}
	}

	
	#endregion
}
