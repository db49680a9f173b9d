using UnityEngine;

public class StageSpawner : MonoBehaviour
{
    public static StageSpawner instance;

    public StageGroup[] stageGroups;
    public StageGroup currentStage;

    private void Awake()
    {
        instance = this;
    }

    // Places a random group so that its start point stands on the given group's end point.
    public void SpawnNewGroup(StageGroup previous)
    {
        StageGroup newGroup = Instantiate(stageGroups[Random.Range(0, stageGroups.Length)]);
        newGroup.transform.position += previous.endPoint.transform.position - newGroup.startPoint.transform.position;
        currentStage = newGroup;
    }
}
