/*
 * A stat bar made of the children StatValueMarker1 up to StatValueMarkerN, where N is
 * statValueMarkerCount when Awake runs.
 */
using UnityEngine;
 
public class JournalCategoryItemInfoEnemyStats : MonoBehaviour
{
    public int statValueMarkerCount;
    private Transform[] statValueMarkers;

    private void Awake()
    {
        FindStatValueMarkers();
    }

    private void FindStatValueMarkers()
    {
        var statValuePanel = transform.Find("StatValuePanel");
        statValueMarkers = new Transform[statValueMarkerCount];
        for (var i = 0; i < statValueMarkerCount; ++i)
        {
            statValueMarkers[i] = statValuePanel.Find(string.Format("StatValueMarker{0}", i + 1));
        }
    }

    public void SetStatMarkerCount(int count)
    {
        // Counts below 0 or above statValueMarkerCount are ignored. Example: with 5 markers, a
        // count of 3 shows markers 1–3 and hides 4–5.
        if (count >= 0 && count <= statValueMarkerCount)
        {
            for (var i = 0; i < statValueMarkers.Length; ++i)
            {
                statValueMarkers[i].gameObject.SetActive(i < count);
            }
        }
    }
}
