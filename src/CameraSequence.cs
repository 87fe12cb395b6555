/*
 * Plays cut-scene cameras one after another, then returns to the main camera. Start turns the main
 * camera off, hides every entry except the first, and gives each entry except the last a callback.
 * Calling that callback hides its entry and shows the next one, while the second-to-last entry's
 * callback re-enables the main camera instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraSequence : MonoBehaviour {
    private Camera gameplayCamera;
    public List<CameraSequenceEvent> sequence;

    void OnEnable() {
        gameplayCamera = Camera.main;
    }
    
    void Start() {
        gameplayCamera.enabled = false; // disable gameplay camera
        
        // create callbacks
        for(int i = 0; i < sequence.Count - 1; i++) { 
            sequence[i].order = i; // index in the sequence
            sequence[i].callback = (GameObject sender, int order) => {
                sender.SetActive(false);
                if (order == sequence.Count - 2) {
                    Debug.Log("setting main camera");
                    gameplayCamera.enabled = true;
                }
                else {
                    Debug.Log("setting camera " + (order + 1));
                    sequence[order+1].gameObject.SetActive(true);
                }
            };
            if (i != 0) {
                sequence[i].gameObject.SetActive(false);
            }
        }
        if (sequence.Count > 1) {
            sequence[sequence.Count - 1].gameObject.SetActive(false);
        }
    }

}
