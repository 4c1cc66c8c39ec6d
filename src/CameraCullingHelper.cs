/*
 * Mirrors eleven of the attached camera's per-layer cull distances, indices 11 through 21, into
 * public floats that can be edited while running. Start reads the camera's array once and fills
 * the fields; every frame Update writes the fields into that stored array and assigns it back to
 * the camera.
 */
using UnityEngine;

public class CameraCullingHelper : MonoBehaviour
{

    public float monster;
    public float man;
    public float buildings;
    public float misc;
    public float projectiles;
    public float units;
    public float minions;
    public float civilians;
    public float pickups;
    public float crates;
    public float desbris;
    private Camera camera;
    private float[] distances;
    // Use this for initialization
    void Start()
    {
        camera = this.gameObject.GetComponent<Camera>();
        distances = camera.layerCullDistances;
        monster = distances[11];
        man = distances[12];
        buildings = distances[13];
        misc = distances[14];
        projectiles = distances[15];
        units = distances[16];
        minions = distances[17];
        civilians = distances[18];
        pickups = distances[19];
        crates = distances[20];
        desbris = distances[21];
    }

    // Update is called once per frame
    void Update()
    {

        distances[11] = monster;
        distances[12] = man;
        distances[13] = buildings;
        distances[14] = misc;
        distances[15] = projectiles;
        distances[16] = units;
        distances[17] = minions;
        distances[18] = civilians;
        distances[19] = pickups;
        distances[20] = crates;
        distances[21] = desbris;

        // Assigning the array back is what applies the edited values to the camera.
        camera.layerCullDistances = distances;
    }
}
