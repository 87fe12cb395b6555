using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CharaExtend
{
    public class IAEvent
    {
        /// <summary>
        /// 登録データ
        /// </summary>
        public struct CallData
        {
            private int id;
            public IACallBack callback;

            public CallData(int id, IACallBack callback)
            {
                this.id = id;
                this.callback = callback;
            }

            public int ID
            {
                get { return id; }
            }
        }

        public delegate void IACallBack();

        // 次に割り当てるID
        private int allID = 0;

        // コールバックリスト
        private List<CallData> callbackList = new List<CallData>();

        /// <summary>
        /// イベント登録用
        /// </summary>
        public int AddListener( IACallBack callback)
        {
            callbackList.Add(new CallData(allID, callback));
            allID++;
            return allID - 1;
        }

        public void RemoveListener(int id)
        {
            for (int i = 0; i < callbackList.Count; i++)
            {
                if (id == callbackList[i].ID)
                {
                    callbackList.Remove(callbackList[i]);
                }
            }
        }

        public void RemoveAll()
        {
            callbackList.Clear();
        }

        /// <summary>
        /// 引数なし呼び出し
        /// </summary>
        public void Invoke(bool allClear = false )
        {
            for (int i = 0; i < callbackList.Count; i++)
            {
                if (callbackList[i].callback != null)
                {
                    callbackList[i].callback();
                }
            }

            if (allClear) RemoveAll();
        }

        public void Invoke(int id)
        {
            for (int i = 0; i < callbackList.Count; i++)
            {
                if (callbackList[i].ID == id)
                {
                    if (callbackList[i].callback != null)
                    {
                        callbackList[i].callback();
                        return;
                    }
                }
            }
        }

        public void InvokeRange(int min, int max)
        {
            min = Mathf.Clamp(min, 0, callbackList.Count);
            max = Mathf.Clamp(max, min, callbackList.Count);

            for (int i = min; i < max; i++)
            {
                if (callbackList[i].callback != null)
                {
                    callbackList[i].callback();
                }
            }
        }
    }
}
