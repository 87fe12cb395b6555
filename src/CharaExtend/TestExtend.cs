using UnityEngine;
using UnityEngine.UI;

namespace CharaExtend
{
    public class TestExtend : MonoBehaviour
    {
        public int sequenceNumber;

        public int count = 1;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void CountChange( Slider slider )
        {
            count = (int)slider.value;
        }

        public void SequenceChange( Dropdown down )
        {
            sequenceNumber = down.value;
        }
    }

}
