/*
 * Applies a body colour and a hat prefab to an avatar. SetBodyColour only stores the colour;
 * Update copies it onto the body's first material on every frame where they differ, so the colour
 * holds even if something else changes that material. SetHat replaces the hat under head.
 */
using UnityEngine;

public class AvatarCustomiser : MonoBehaviour
{
    [SerializeField] GameObject body;
    [SerializeField] Transform head;
    Material myMaterial;
    Color currentColour;
    bool colourSet;
    Hat myHat;

    void Awake()
    {
        // Caches the renderer's first material in Awake, so body needs a Renderer with at least
        // one material.
        myMaterial = body.GetComponent<Renderer>().materials[0];
    }

    // Update is called once per frame
    void Update()
    {
        if (colourSet && myMaterial.color != currentColour)
        {
            myMaterial.color = currentColour;
        }
    }

    public void SetBodyColour(Color colour)
    {
        currentColour = colour;
        colourSet = true;
    }

    public void SetHat(Hat hat)
    {
        // Removes the previous hat, taken to be head's first child, before anything else, so
        // Hat.NONE leaves the head bare.
        if (head.childCount > 0)
        {
            Destroy(head.GetChild(0).gameObject);
        }

        if (hat == Hat.NONE)
        {
            return;
        }

        transform.parent.rotation = Quaternion.Euler(Vector3.zero);
        GameObject hatInstance = Instantiate(Resources.Load(GetHatPrefabName(hat)) as GameObject, head.position, Quaternion.Euler(Vector3.zero), head);
        hatInstance.transform.parent = head;
        hatInstance.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Example: Hat.NONE gives "Hats/hat_none". The prefab must be under Resources with that
    /// lowercase name.
    /// </summary>
    public static string GetHatPrefabName(Hat hat)
    {
        return "Hats/hat_" + hat.ToString().ToLower();
    }
}
