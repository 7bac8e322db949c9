/*
 * Decouples senders from listeners: InvokeEvent queues an event type and its parameter, and
 * LateUpdate drains that queue in arrival order, calling the multicast handler stored in the
 * type's slot. Listeners join and leave through the static Register and UnRegister, which reach
 * the lazily found Instance. Separately, PerformEvent and PerformEventCoro schedule a callback or
 * a coroutine after a delay that LateUpdate counts down. EventParam is the key-value bag handed to
 * every handler; its getters convert stored values with System.Convert and return a default for
 * missing keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AR
{


    /// <summary>
    /// Queues events and dispatches them in LateUpdate rather than immediately, and also runs
    /// delayed callbacks or coroutines. There is one event slot per EventTypeEnum value below
    /// EVENT_COUNT.
    /// </summary>
    public class EventManager : MonoBehaviour
    {
        /// <summary>
        /// Cached by Instance and cleared in OnDestroy, so the next read of Instance searches the
        /// scene again.
        /// </summary>
        protected static EventManager instance = null;

        // 事件数量
        public delegate void EventHandler(EventTypeEnum type, EventParam param);
        /// <summary>
        /// One multicast delegate per event type, indexed by the enum's integer value; null means
        /// the type has no listener.
        /// </summary>
        private EventHandler[] allEventHandler = new EventHandler[(int)EventTypeEnum.EVENT_COUNT];

        // 上一帧的所有事件集合（存储的会在下一帧分发出去）
        private List<EventInvokeData> curFrameEventInvokeDataList = new List<EventInvokeData>();

        // 发布事件信息类，延缓触发次数
        public delegate void PerformEventHandler(EventParam param);
        /// <summary>
        /// Pending delayed tasks; each one stays here, counting down, until LateUpdate runs it and
        /// removes it.
        /// </summary>
        private List<PerformEventTaskData> performEventTaskDataList = new List<PerformEventTaskData>();

        // 协程形式
        public delegate System.Collections.IEnumerator PerformEventHandlerCoro(EventParam para);

        /// <summary>
        /// Scratch list reused each LateUpdate to collect the tasks that fired, so they can be
        /// removed after the loop.
        /// </summary>
        private List<PerformEventTaskData> finishedperformEventTaskDataList = new List<PerformEventTaskData>();

        public static EventManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // Finds an active EventManager in the loaded scenes and returns null if there
                    // is none, which Register and UnRegister check for.
                    instance = FindObjectOfType(typeof(EventManager)) as EventManager;
                }
                return instance;
            }
        }

        private void OnDestroy()
        {
            // Clearing the static lets a later scene's EventManager become the instance instead of
            // this destroyed one.
            instance = null;
        }

        private void Awake()
        {
            // Handlers that another object's Awake registered first (through Instance) are kept.
            if (instance != this)
                ClearAllEventHandler();
        }

        private void ClearAllEventHandler()
        {
            for (int i = 0; i < allEventHandler.Length; i++)
            {
                allEventHandler[i] = null;
            }
        }

        void Start()
        {

        }

        void LateUpdate()
        {
            // 分发上一帧的所有事件
            while (curFrameEventInvokeDataList.Count > 0)
            {
                // Events are taken from the front, so they fire in the order they were invoked; an
                // event that a handler invokes during this loop is appended and dispatched in this
                // same pass.
                EventInvokeData invokeData = curFrameEventInvokeDataList[0];
                curFrameEventInvokeDataList.RemoveAt(0);

                // 执行真正的事件
                RealInvokeEvent(invokeData.type, invokeData.param);
            }

            // 更新发布进行中的事件
            if (performEventTaskDataList.Count == 0)
            {
                // Nothing is scheduled, so the countdown and the copy of the list are skipped.
                return;
            }
            float delta = Time.deltaTime;
            finishedperformEventTaskDataList.Clear();

            // A copy is walked, so a handler may schedule another task; that one waits for the
            // next frame.
            foreach (var task_data in performEventTaskDataList.ToArray())
            {
                // Example: a 0.5 s delay at a steady 30 fps (delta about 0.033) fires on the 15th
                // or 16th LateUpdate; a delay of 0 or less fires on the first one.
                task_data.delayTime -= delta;
                if (task_data.delayTime <= 0)
                {
                    // A plain handler is preferred if both are set; a task with neither is removed
                    // without running anything.
                    if (task_data.handler != null)
                    {
                        task_data.handler(task_data.param);
                    }
                    else if (task_data.corohandler != null)
                    {
                        // The coroutine runs on this component, so it stops if this object is
                        // deactivated or destroyed.
                        StartCoroutine(task_data.corohandler(task_data.param));
                    }
                    finishedperformEventTaskDataList.Add(task_data);
                }
            }
            foreach (var task_data in finishedperformEventTaskDataList)
            {
                // Removal is by reference, so each fired task object is dropped once.
                performEventTaskDataList.Remove(task_data);
            }
        }

        /// <summary>
        /// Events outside the slots are dropped silently.
        /// </summary>
        public void InvokeEvent(EventTypeEnum type, EventParam param)
        {
            int eventIndex = (int)type;
            if (eventIndex < 0 || eventIndex >= (int)EventTypeEnum.EVENT_COUNT)
            {
                return;
            }
            // 记录事件（在下一帧分发出去）
            EventInvokeData invokeData = new EventInvokeData();
            invokeData.type = type;
            invokeData.param = param;
            // Nothing runs here; handlers are called in a later LateUpdate with this same param
            // object, so changes made to it before dispatch are seen by the handlers.
            curFrameEventInvokeDataList.Add(invokeData);

        }

        // 另一种触发方法
        public void PerformEvent(PerformEventHandler handler, EventParam param, float delayTime)
        {
            // The delay is in seconds of scaled frame time, because LateUpdate subtracts
            // Time.deltaTime.
            PerformEventTaskData taskData = new PerformEventTaskData();
            taskData.handler = handler;
            taskData.param = param;
            taskData.delayTime = delayTime;
            performEventTaskDataList.Add(taskData);
        }

        // 另一种触发方法
        public void PerformEventCoro(PerformEventHandlerCoro handler, EventParam param, float delayTime)
        {
            // Same as PerformEvent, but when the delay ends the handler's enumerator is started as
            // a coroutine.
            PerformEventTaskData taskData = new PerformEventTaskData();
            taskData.corohandler = handler;
            taskData.param = param;
            taskData.delayTime = delayTime;
            performEventTaskDataList.Add(taskData);
        }


        /// <summary>
        /// Calls the handlers at once and skips the queue; if one handler throws, the handlers
        /// after it in the chain are not called.
        /// </summary>
        public void RealInvokeEvent(EventTypeEnum type, EventParam param)
        {
            int eventIndex = (int)type;
            if (eventIndex < 0 || eventIndex >= (int)EventTypeEnum.EVENT_COUNT)
            {
                return;
            }
            // 调用该事件的所有处理回调
            if (allEventHandler[ eventIndex ] != null)
            {
                allEventHandler[ eventIndex ](type, param);
            }
        }

        // 事件注册接口
        private void RegisterEventHandler(EventTypeEnum type, EventHandler handler)
        {
            // A slot that already has handlers keeps them and adds this one, so registering the
            // same handler twice makes it run twice per event.
            int eventIndex = (int)type;
            if (eventIndex < 0 || eventIndex >= (int)EventTypeEnum.EVENT_COUNT)
            {
                return;
            }
            // 如果没有注册过则直接赋值
            if (allEventHandler[ eventIndex ] == null)
            {
                allEventHandler[ eventIndex ] = handler;
            }
            else
            {
                // 已经注册过则把委托链接到后面
                allEventHandler[ eventIndex ] += handler;
            }
        }

        private void UnRegisterEventHandler(EventTypeEnum type, EventHandler handler)
        {
            int eventIndex = (int)type;
            if (eventIndex < 0 || eventIndex >= (int)EventTypeEnum.EVENT_COUNT)
            {
                return;
            }
            // 如果没有注册过则直接忽略
            if (allEventHandler[ eventIndex ] != null)
            {
                // Only the last matching entry is removed; when the chain empties, the slot
                // becomes null again, and removing a handler that was never added leaves it
                // unchanged.
                allEventHandler[ eventIndex ] -= handler;
            }
        }

        public static void Register(EventTypeEnum type, EventHandler handler)
        {
            // Without an EventManager in the scene, the registration is silently dropped.
            if (Instance != null)
            {
                Instance.RegisterEventHandler(type, handler);
            }
        }

        public static void UnRegister(EventTypeEnum type, EventHandler handler)
        {
            if (Instance != null)
            {
                Instance.UnRegisterEventHandler(type, handler);
            }
        }

        /// <summary>
        /// 上一帧的事件集合 
        /// </summary>
        private class EventInvokeData
        {
            public EventTypeEnum type;
            public EventParam param;
        }

        /// <summary>
        /// A delayed task: PerformEvent sets only handler and PerformEventCoro sets only
        /// corohandler, and delayTime is counted down in place each LateUpdate.
        /// </summary>
        private class PerformEventTaskData
        {
            // 事件触发回调
            public PerformEventHandler handler;
            public PerformEventHandlerCoro corohandler;
            // 发布相关参数集合
            public EventParam param;
            // 延迟时间
            public float delayTime;
        }
    }


    /// <summary>
    /// A loose key-value bag carried with events: each key holds one value of any type, and a later
    /// Add with the same key replaces it whatever its type.
    /// </summary>
    public class EventParam
    {
        // 事件的回调函数定义
        public delegate void EventCallBackHandler(EventParam param);
        /// <summary>
        /// Only stored and handed back by GetCallBackHandler; nothing in this class calls it.
        /// </summary>
        private EventCallBackHandler callBack;

        // 临时存储跟事件相关的一些参数（key-value）
        private Dictionary<string, object> paramDict = new Dictionary<string, object>();
        private FileType fileType;

        public void SetFileType(FileType type)
        {
            fileType = type;
        }

        public FileType GetFileType()
        {
            return fileType;
        }

        public void SetCallBack(EventCallBackHandler handler)
        {
            callBack = handler;
        }

        public void AddString(string strKey, string strVal)
        {
            paramDict[ strKey ] = strVal;
        }

        public void AddInt(string strKey, int val)
        {
            paramDict[ strKey ] = val;
        }

        public void AddFloat(string strKey, float val)
        {
            paramDict[ strKey ] = val;
        }

        public void AddDouble(string strKey, double val)
        {
            paramDict[ strKey ] = val;
        }

        public void AddBoolean(string strKey, bool val)
        {
            paramDict[ strKey ] = val;
        }

        public void AddObject(string strKey, object val)
        {
            paramDict[ strKey ] = val;
        }

        public EventCallBackHandler GetCallBackHandler()
        { return callBack; }

        public string GetString(string strKey)
        {
            object val = null;
            bool isExist = paramDict.TryGetValue(strKey, out val);
            if (!isExist)
            {
                return string.Empty;
            }
            // Convert.ToString turns a stored null into an empty string and formats numbers, so
            // GetString after AddInt("n", 5) returns "5".
            return System.Convert.ToString(val);
        }

        public int GetInt32(string strKey)
        {
            object val = null;
            bool isExist = paramDict.TryGetValue(strKey, out val);
            if (!isExist)
            {
                return 0;
            }
            // Convert rounds instead of truncating: a stored 2.6f gives 3, and 2.5f gives 2
            // because it rounds to even; a stored string must parse as an integer or this throws.
            return System.Convert.ToInt32(val);
        }

        public float GetFloat(string strKey)
        {
            object val = null;
            bool isExist = paramDict.TryGetValue(strKey, out val);
            if (!isExist)
            {
                return 0.0f;
            }
            // Goes through double, so a stored int, float, double or numeric string all read back
            // as a float.
            return (float)System.Convert.ToDouble(val);
        }

        public double GetDouble(string strKey)
        {
            object val = null;
            bool isExist = paramDict.TryGetValue(strKey, out val);
            if (!isExist)
            {
                return 0.0;
            }
            return System.Convert.ToDouble(val);
        }

        public bool GetBoolean(string strKey)
        {
            object val = null;
            bool isExist = paramDict.TryGetValue(strKey, out val);
            if (!isExist)
            {
                return false;
            }
            // A stored string must read "true" or "false" in any letter case; a stored nonzero
            // number reads as true.
            return System.Convert.ToBoolean(val);
        }

        public object GetObject(string strKey)
        {
            object val = null;
            bool isExist = paramDict.TryGetValue(strKey, out val);
            if (!isExist)
            {
                return null;
            }
            // The stored reference is returned as is, without conversion.
            return val;
        }
    }
}
