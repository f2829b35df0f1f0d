/*
 * Builds one button per snapshot in the chapter picked by chapterNum. Each button is parented
 * under this object, given its snapshot and labelled with the snapshot's name.
 */
using TMPro;
using UnityEngine;

public class FillSnapshotButtons : MonoBehaviour
{
    public int chapterNum;
    public GameObject buttonPrefab;

    void Start()
    {
        foreach (var snapshot in SnapshotManager.instance.snapshotTimeline.chapters[chapterNum].snapshots)
        {
            var buttonGO = Instantiate(buttonPrefab, transform);
            buttonGO.GetComponent<GenericButton>().snapshot = snapshot;
            buttonGO.GetComponentInChildren<TextMeshProUGUI>().text = snapshot.name;
        }
    }
}
