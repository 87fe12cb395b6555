/*
 * Exposes the most recently awakened ConfigManager as Instance; each Awake overwrites it.
 */
using UnityEngine;

public class ConfigManager : MonoBehaviour
{
    public static ConfigManager Instance;

    protected void Awake()
    {
        Instance = this;
    }
}
