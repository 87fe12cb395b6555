/*
 * Declares an internal MonoBehaviour, PauseMenu, with no members.
 */
using UnityEngine;
using MelnoZa;
using Battle.TBC;
using ELMERIA.Util;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Battle.TBC {
	class PauseMenu : MonoBehaviour {

	}

}
