/*
 * Popup for editing the player's message. Create loads it under the main panel, pre-fills the
 * input from PlayerParams and shows it. ConfirmEdit posts the label text to the server and
 * destroys the window, while CloseWnd destroys it without sending.
 */
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using UnityEngine;

public class EditPlayerMessageWnd : MonoBehaviour
    {
        public UIInput m_Input;

        public void SetData()
        {
            m_Input.label.text = PlayerParams.Instance.m_pMessage;
        }

      public void ConfirmEdit()
      {
            NetworkTask.PostPacket(new C2M_EditPlayerMessage 
            {
                pMessage = m_Input.label.text
            });
            Destroy(gameObject);
        }

        public void CloseWnd()
        {
            Destroy(gameObject);
        }

        public static EditPlayerMessageWnd Create()
        {
            var wnd = DataLoadManager.Instance.LoadUI<EditPlayerMessageWnd>("CalraRio/MainScreen/EditPlayerMessageWnd");
            wnd.transform.parent = MainPanel.Instance.Main;
            wnd.gameObject.transform.localPosition = new Vector3(0f, 0f, -280f);
            wnd.SetData();
            wnd.gameObject.SetActive(true);
            return wnd;
        }
    }
