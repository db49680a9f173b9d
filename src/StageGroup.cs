/*
 * Manages one spawned section of track as the camera moves across it. When the end point first
 * appears on screen, the next group is requested from the spawner. Once the end point has left the
 * left edge, visible physical objects are moved into the current stage and the group destroys
 * itself.
 */
using UnityEngine;

public class StageGroup : MonoBehaviour
{
    public GameObject startPoint, endPoint;
    private bool waitingToDestroy;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (LevelManager.gameOver)
        {
            return;
        }

        // Viewport x runs from 0 at the left edge to 1 at the right edge.
        Vector2 endPointScreen = Camera.main.WorldToViewportPoint(endPoint.transform.position);
        if (waitingToDestroy)
        {
            if (endPointScreen.x < 0)
            {
                // Destroying the group would also destroy every child. Visible "PhysicalObject"
                // pieces are moved into the current stage's "Objects" first, so they stay on
                // screen. Each of these pieces needs a SpriteRenderer.
                Transform[] t = GetComponentsInChildren<Transform>();
                Debug.Log("Found " + t.Length + " objects.");
                for (int i = 0; i < t.Length; i++)
                {
                    Debug.Log("Tag: " + t[i].gameObject.tag);
                    if (t[i].gameObject.tag == "PhysicalObject")
                    {
                        Debug.Log("Found a physical object of stage.");
                        if (t[i].GetComponent<SpriteRenderer>().isVisible)
                        {
                            t[i].transform.parent = StageSpawner.instance.currentStage.transform.Find("Objects");
                            Debug.Log("Setting new parent.");
                        }
                    }
                }
                Destroy(this.gameObject);
            }
        }
        else
        {
            // The next group is requested only once: the flag switches this group to waiting for
            // its end point to leave.
            if (endPointScreen.x > 0 && endPointScreen.x < 1)
            {
                StageSpawner.instance.SpawnNewGroup(this);
                waitingToDestroy = true;
            }
        }
    }
}
