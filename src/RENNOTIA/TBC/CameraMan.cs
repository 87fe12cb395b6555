/*
 * Keeps a set of screen-space anchors framed by the camera. Each LateUpdate while cam is enabled,
 * it takes the screen bounding box of every target's top and bottom points. It then moves the
 * camera's local z toward a span of about 80 percent of the screen and pans toward centering the
 * box. Finally it eases this rig's rotation toward the desired angles. OnGUI can draw the box for
 * debugging.
 */
using UnityEngine;

namespace RENNOTIA.TBC {
  /// <summary>
  ///   Controls div, centers and moves screen to fit actors,
  ///   set of screen spaced objects. You can display or move it as you need in the UI.
  /// </summary>
  public class CameraMan : MonoBehaviour {
    public ScreenSpaceAnchor[] targets;
    public Camera cam;
    public Texture2D tex_white;

    [Header("Framing")]
    public bool debugFraming = false;
    public float framingDistance;
    public float framingHoriz;
    public float framingVert;
    public float xMin;
    public float xMax;
    public float yMin;
    public float yMax;
    public float zoomSpeed = 10f;
    public float panningSpeed = 20f;
    public float desiredRotY = 45f;
    public float desiredRotX = 20f;

    void OnEnable() {
      transform.localRotation = Quaternion.Euler(desiredRotX, desiredRotY, 0f);
    }

    void LateUpdate() {
      if (cam.enabled) {
        UpdateActorFraming();
      }
    }

    void UpdateActorFraming() {
      xMin = Mathf.Infinity;
      xMax = Mathf.NegativeInfinity;
      yMin = Mathf.Infinity;
      yMax = Mathf.NegativeInfinity;
      foreach (ScreenSpaceAnchor t in targets) {
        xMin = Mathf.Min(xMin, t.screenPosTop.x);
        xMax = Mathf.Max(xMax, t.screenPosTop.x);
        xMin = Mathf.Min(xMin, t.screenPosBottom.x);
        xMax = Mathf.Max(xMax, t.screenPosBottom.x);
        yMin = Mathf.Min(yMin, t.screenPosTop.y);
        yMax = Mathf.Max(yMax, t.screenPosTop.y);
        yMin = Mathf.Min(yMin, t.screenPosBottom.y);
        yMax = Mathf.Max(yMax, t.screenPosBottom.y);
      }
      float normLeft = xMin / Screen.width;
      float normRight = xMax / Screen.width;
      float normBottom = yMin / Screen.height;
      float normTop = yMax / Screen.height;

      // Example: on a 1000-pixel-wide screen a 400-pixel span gives 1 - 400/800 = 0.5, so
      // framingDistance grows. A span of 1000 gives -0.25, so it shrinks, and 800 pixels is the
      // rest point.
      float x = 1 - ((xMax - xMin) / (Screen.width * 0.8f));
      float y = 1 - ((yMax - yMin) / (Screen.height * 0.8f));

      // The smaller value wins, so the axis closest to its 80 percent span decides.
      float z = Mathf.Min(x, y);
      // Lerping halfway to the target adds half the step. With z 0.5, zoomSpeed 10 and a 0.02 s
      // frame, framingDistance grows by 0.05.
      framingDistance = Mathf.Lerp(framingDistance, framingDistance + Time.deltaTime * z * zoomSpeed, 0.5f);

      // Offset of the box center from the screen center, in normalized units. A box centered at 70
      // percent of the width gives 0.2.
      float middleNormHoriz = (normRight + normLeft) / 2.0f - 0.5f;

      framingHoriz = panningSpeed * Time.deltaTime * middleNormHoriz;

      float middleNormVert = (normTop + normBottom) / 2.0f - 0.5f;
      // The vertical pan is negated, so a box above center lowers the camera's local y.
      framingVert = -panningSpeed * Time.deltaTime * middleNormVert;

      Vector3 pos = cam.transform.localPosition;
      pos.x += framingHoriz;
      pos.y += framingVert;
      pos.z = framingDistance;
      // Lerping by 0.5 applies half the pan and moves z halfway to framingDistance each frame.
      cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, pos, 0.5f);

      Quaternion desiredRotation = Quaternion.Euler(desiredRotX, desiredRotY, 0f);

      transform.localRotation = Quaternion.Lerp(transform.localRotation, desiredRotation, 1.0f * Time.deltaTime);
    }

    void OnGUI() {
      if (debugFraming) {
        Rect boundBox = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
        GUI.color = new Color(1f, 0f, 0f, 0.2f);
        GUI.DrawTexture(boundBox, tex_white, ScaleMode.StretchToFill, true);
        GUI.color = Color.white;
      }
    }
  }
}
