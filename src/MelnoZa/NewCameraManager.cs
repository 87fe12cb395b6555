/*
 * Switches between a main and a skill NewCamera, turning one on and the other off and recording
 * which is current. Enabling the component always resets to the main camera.
 */
using UnityEngine;
using ELMERIA.Util.Network;
namespace MelnoZa
{
    /// <summary>
    /// カメラ制御スクリプト。
    /// </summary>
    public class NewCameraManager : MonoBehaviour
    {
        public enum CameraType
        {
            MainCamera,
            SkillCamera
        }
        public NewCamera mainCamera;
        public NewCamera skillCamera;
        public CameraAnimation cameraAnimation;
        private CameraType currentType;
        private NewCamera currentCamera;

        private void OnEnable()
        {
            currentType = CameraType.MainCamera;
            ChangeCamera(currentType);
        }

        // Use this for initialization
        void Start ()
        {

        }
    	
    	// Update is called once per frame
    	void Update ()
        {
        }

        public CameraType GetCurrentType()
        {
            return currentType;
        }

        public NewCamera GetCurrentCamera()
        {
            return currentCamera;
        }

        public NewCamera GetCamera(CameraType target)
        {
            switch (target)
            {
                case CameraType.MainCamera:
                    return mainCamera;
                case CameraType.SkillCamera:
                    return skillCamera;
            }
            // Reached only for a value outside the enum.
            return null;
        }

        public void ChangeCamera(CameraType target)
        {
            // The current type and camera are updated before the active states are toggled, so
            // GetCurrentCamera returns the camera being switched on.
            currentType = target;
            currentCamera = GetCamera(target);
            switch(target)
            {
                case CameraType.MainCamera:
                    mainCamera.UseCamera(true);
                    skillCamera.UseCamera(false);
                    break;
                case CameraType.SkillCamera:
                    mainCamera.UseCamera(false);
                    skillCamera.UseCamera(true);
                    break;
            }
        }
    }
}
