/*
 * Keeps an ordered list of parameterless callbacks, each tagged with an ID. AddListener gives out
 * IDs counting up from 0 for each instance and never reuses them. RemoveListener and Invoke(int)
 * find entries by that ID, while Invoke() and InvokeRange walk the list by position in the order
 * of adding. Null callbacks can be stored and are skipped when invoking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rebirth
{
    /// <summary>
    /// 色々なイベント処理に使う
    /// </summary>
    public class IAEvent
    {
        public struct CallData
        {
            private int id;
            public IACallBack callback;

            public CallData(int id, IACallBack callback)
            {
                this.id = id;
                this.callback = callback;
            }
            /// <summary>
            /// インスタンスになったときのID
            /// </summary>
            public int ID { get { return this.id; } }
        }
        /// <summary>
        /// コールバック
        /// </summary>
        public delegate void IACallBack();

        /// <summary>
        /// 全体ID
        /// </summary>
        private int allID = 0;
        /// <summary>
        /// コールバックリスト
        /// </summary>
        private List<CallData> callbackList = new List<CallData>();

        /// <summary>
        /// リスナーに追加する
        /// </summary>
        /// <param name="callback">コールバック</param>
        /// <returns></returns>
        public int AddListener(IACallBack callback)
        {
            //思いついたやつ、コールバック毎にidを記録しておき
            //削除時にリストの中から削除用idを持ったコールバックを削除したいから
            callbackList.Add(new CallData(allID, callback));
            // The ID is taken before the increment, so the first listener gets 0 and the returned
            // value equals the stored ID.
            allID++;
            return allID - 1;
        }
        /// <summary>
        /// IDを指定して削除
        /// </summary>
        /// <param name="id"></param>
        public void RemoveListener(int id)
        {
            for (int i = 0; i < callbackList.Count; i++)
            {
                //リスナーにIDが入っていたらリストから消す
                if(id == callbackList[i].ID)
                {
                    // Remove on a struct matches the first entry whose ID and callback both equal
                    // this one's, which is the entry at i because IDs are unique.
                    callbackList.Remove(callbackList[i]);
                }
            }
        }
        /// <summary>
        /// 全部消す
        /// </summary>
        public void RemoveAll()
        {
            callbackList.Clear();
        }
        /// <summary>
        /// 全部呼出
        /// </summary>
        public void Invoke(bool allClear = false)
        {
            // Count is read on each pass, so listeners added by a callback during the loop are
            // called in the same Invoke. With allClear the whole list, including those, is emptied
            // afterwards.
            for (int i = 0; i < callbackList.Count; i++)
            {
                //登録してあるコールバックに呼び出される
                if (callbackList[i].callback != null)
                {
                    callbackList[i].callback();
                }
            }
            if (allClear)
            {
                RemoveAll();
            }
        }
        /// <summary>
        /// IDを載せて呼出
        /// </summary>
        /// <param name="id"></param>
        public void Invoke(int id)
        {
            for (int i = 0; i < callbackList.Count; i++)
            {
                //リスナーに指定したIDがある時に呼び出す
                if (callbackList[i].ID == id)
                {
                    // IDs are unique, so at most one entry matches, and nothing runs if its
                    // callback is null.
                    if (callbackList[i].callback != null)
                    {
                        callbackList[i].callback();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 指定範囲のイベントを呼び出す
        /// </summary>
        /// <param name="min">min~max min</param>
        /// <param name="max">min~max max</param>
        public void InvokeRange(int min, int max)
        {
            // 指定数内に収める
            min = Mathf.Clamp(min, 0, callbackList.Count);
            // min and max are list positions, not IDs, and max is exclusive. With 5 listeners, min
            // -2 and max 10 become 0 and 5, calling all five; min 3 and max 1 become 3 and 3,
            // calling none.
            max = Mathf.Clamp(max, min, callbackList.Count);

            for (int i = min; i < max; i++)
            {
                //登録してあるコールバックに呼び出される
                if (callbackList[i].callback != null)
                {
                    callbackList[i].callback();
                }
            }
        }
    }
}
