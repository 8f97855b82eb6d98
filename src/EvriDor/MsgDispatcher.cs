/*
 * Named messages between scripts. A receiver registers a callback under a message name, and a
 * sender's SendLogicMsg hands its arguments to every callback registered under that name, in the
 * order they were registered. A receiver that is a destroyed Unity object is dropped instead of
 * called. Both methods are extensions, so a receiver or sender can also call them on itself.
 */
using System.Collections.Generic;

namespace EvriDor
{
    public delegate void LogicMsgCallback(params object[] args);

    public static class MsgDispatcher
    {
        private class LogicMsgHandler
        {
            public IMsgReceiver receiver;
            public LogicMsgCallback callback;
        }

        private static readonly Dictionary<string, List<LogicMsgHandler>> msgHandlerDict = new Dictionary<string, List<LogicMsgHandler>>();

        /// <summary>
        /// 注册消息
        /// </summary>
        public static void RegisterLogicMsg(this IMsgReceiver self, string msgName, LogicMsgCallback callback)
        {
            List<LogicMsgHandler> handlers;
            if (!msgHandlerDict.TryGetValue(msgName, out handlers))
            {
                handlers = new List<LogicMsgHandler>();
                msgHandlerDict.Add(msgName, handlers);
            }

            handlers.Add(new LogicMsgHandler { receiver = self, callback = callback });
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        public static void SendLogicMsg(this IMsgSender sender, string msgName, params object[] args)
        {
            List<LogicMsgHandler> handlers;
            if (!msgHandlerDict.TryGetValue(msgName, out handlers))
                return;

            handlers.RemoveAll(handler => handler.receiver is UnityEngine.Object && (UnityEngine.Object)handler.receiver == null);

            // A callback may register more handlers, so the loop runs over a copy.
            foreach (LogicMsgHandler handler in handlers.ToArray())
            {
                handler.callback(args);
            }
        }
    }
}
