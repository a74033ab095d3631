/*
 * Picks the stadium for the coming match and applies its material and physics material. A stored
 * stadium of -1 means a random entry from StadiumManager.stadiums. The choice goes into the public
 * static stadiumIndex in Awake, so it is set before Start applies it.
 */
using UnityEngine;

public class StadiumConfig : MonoBehaviour
{
    public GameObject stadObject;
    public static int stadiumIndex = 0;

    [Header("Stadium Backgrounds")]
    public Material [] stadBackMaterials;
    public Renderer stadBackRenderer;

    Renderer stadRenderer;
    BoxCollider stadCollider;

    void Awake()
    {
        stadRenderer = stadObject.GetComponent<MeshRenderer>();
        stadCollider = stadObject.GetComponent<BoxCollider>();

        //Pick Stadium for the match
        if (FilesOperations.ReadNextMatchData().stadium == -1)
        {
            stadiumIndex = Random.Range(0, StadiumManager.stadiums.Count);
        }
        else
        {
            stadiumIndex = FilesOperations.ReadNextMatchData().stadium;
        }
    }

    void Start()
    {
        stadRenderer.material = StadiumManager.stadiums[stadiumIndex].stadMaterial;
        stadCollider.material = StadiumManager.stadiums[stadiumIndex].stadPhysicsMaterial;
        // The background is drawn at random on each load, independently of the stadium.
        stadBackRenderer.material = stadBackMaterials[Random.Range(0, stadBackMaterials.Length)];
    }
}
