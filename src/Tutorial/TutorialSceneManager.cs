/*
 * Lazily created singleton that only counts tutorial steps. The first Instance access builds it,
 * the private constructor blocks other instances, and each Step call adds one to a counter
 * starting at 0.
 */
using UnityEngine;

namespace Tutorial
{
    public class TutorialSceneManager
    {
        private static TutorialSceneManager instance;
        public static TutorialSceneManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new TutorialSceneManager();
                return instance;
            }
        }
        private TutorialSceneManager()
        {
        }

        private int currentStep = 0;

        public void Step()
        {
            currentStep++;
        }
    }
}
