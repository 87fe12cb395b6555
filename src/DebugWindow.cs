using UnityEngine;
using KN_common;
#if ENABLE_DEBUG_WINDOW
#endif
using AW_MasterManager;
using MelnoZa;

class DebugWindow : MonoBehaviour {

    Game core;
    public bool debugDisplay = false;
}
