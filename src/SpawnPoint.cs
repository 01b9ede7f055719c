/*
 * Spawns its prefab at its own position and rotation, over the network or locally, and gives its
 * own name to the new object.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public GameObject   prefab;
    public int teamID;

    public GameObject instantiate(bool isNetworkGame)
    {
        if (!prefab)
        {
            return null;
        }

        GameObject go = null;
        if (isNetworkGame)
        {
            go = (GameObject)Network.Instantiate(prefab, transform.position, transform.rotation, 0);
        }
        else
        {
            go = (GameObject)Instantiate(prefab, transform.position, transform.rotation);
        }

        go.name = name;
        // A second call names its object with the suffixed name.
        name += "-todelete";

        return go;
    }

    public void destroy()
    {
        Destroy(gameObject);
    }
}
