using UnityEngine;

namespace MelnoZa {
  public class CameraAnimation : MonoBehaviour {
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
  }
}
