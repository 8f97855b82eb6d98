/*
 * Listens for the "Test Msg" logical message and writes each argument it carries to the Unity
 * console.
 */
using UnityEngine;

namespace EvriDor.Example
{
    public class ReceiverExample:MonoBehaviour,IMsgReceiver
    {
        // Use this for initialization
        void Start()
        {
            //传输一个字符串和一个int类型数据
            MsgDispatcher.RegisterLogicMsg(this,"Test Msg",MsgCallback);
        }

        /// <summary>
        /// Receives the sender's arguments in the order they were sent.
        /// </summary>
        void MsgCallback(params object[] args)
        {
            foreach (object arg in args)
            {
                Debug.Log("Msg is :"+arg);
            }
        }
    }
}
