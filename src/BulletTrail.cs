/*
 * Spawns each particle prefab at this object's position and rotation whenever it is enabled, then
 * deactivates itself once maxTime seconds have passed; elapsed is reset on each enable.
 */
using UnityEngine;

public class BulletTrail : MonoBehaviour 
{
    public Transform[] prefab_particles;
    public float maxTime = 0.3f;
    private float elapsed = 0f;

    void OnEnable()
    {
        elapsed = 0f;
        foreach (Transform t in prefab_particles)
        {
            Instantiate(t, transform.position, transform.rotation);
        }
    }
	// Update is called once per frame
	void Update () 
    {
        elapsed += Time.deltaTime;
        if (elapsed > maxTime)
            gameObject.SetActive(false);
	}
}
