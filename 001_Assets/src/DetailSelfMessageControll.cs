/*
 * Start only checks TutorialWnd.Instance and returns; it does nothing else either way.
 */
using UnityEngine;

   /// <summary>
   /// 教學進入玩家資料關卡click事件
   /// </summary>
    public class DetailSelfMessageControll : MonoBehaviour
    {
        public GameObject m_DetailMessega;
        void Start()
        {
        if (TutorialWnd.Instance != null) return;
        }
    }
