using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The row of dots under a banner carousel: one dot per banner id, the shown banner's dot lit.
public class BannerMarker : MonoBehaviour
{
    public Image MarkerPrefab;
    public Color HiliteColor = Color.white;
    public Color LowliteColor = new Color(1f, 1f, 1f, 0.3f);

    private Dictionary<int, Image> markers = new Dictionary<int, Image>();

    private void Awake()
    {
        if (MarkerPrefab != null)
        {
            MarkerPrefab.gameObject.SetActive(false);
        }
    }

    // Adds the dot of a banner id (once per id).
    public void Add(int id)
    {
        if (markers.ContainsKey(id) || MarkerPrefab == null)
        {
            return;
        }
        Image marker = Utils.Clone(MarkerPrefab, transform, false, false);
        marker.name = "Marker " + id;
        marker.gameObject.SetActive(true);
        marker.color = LowliteColor;
        markers.Add(id, marker);
    }

    // Lights the dot of a banner id and dims the others.
    public void Hilite(int id)
    {
        foreach (var pair in markers)
        {
            if (pair.Value != null)
            {
                pair.Value.color = pair.Key == id ? HiliteColor : LowliteColor;
            }
        }
    }
}
