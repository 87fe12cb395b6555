using UnityEngine;

public class CameraAnimationData : MonoBehaviour {
  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {

  }
}
