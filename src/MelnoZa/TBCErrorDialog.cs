using System;
using UnityEngine;
using UnityEngine.UI;

namespace MelnoZa
{
    /// <summary>
    /// The battle's error dialog: the host relays a failed server call with its error code, the
    /// dialog shows the game's connect-error message for the code, and its button closes it and runs the given action (the battle's end).
    /// </summary>
    public class TBCErrorDialog : MonoBehaviour
    {
        public GameObject dialogRoot;
        public Text messageText;
        public Button closeButton;

        private Action onClose;

        void Awake()
        {
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(OnClose);
            }
        }

        public void PlayErrorDialog(int errorCode, Action onClose)
        {
            this.onClose = onClose;
            if (messageText != null)
            {
                string[] texts = AW_GameDefine.GameDefine.CONNECT_ERROR_STRING;
                string format = errorCode >= 0 && errorCode < texts.Length ? texts[errorCode] : texts[1];
                messageText.text = string.Format(format, errorCode);
            }
            if (dialogRoot != null)
            {
                dialogRoot.SetActive(true);
            }
            Debug.LogWarning("TBCErrorDialog: error " + errorCode);
        }

        public void OnClose()
        {
            if (dialogRoot != null)
            {
                dialogRoot.SetActive(false);
            }
            Action action = onClose;
            onClose = null;
            if (action != null)
            {
                action();
            }
        }
    }
}
