/*
 * Sends the "Test Msg" message with a string and the int 1 on every physics step.
 */
using UnityEngine;

namespace EvriDor.Example
{
    public class SenderExample:MonoBehaviour,IMsgSender
    {
        void FixedUpdate()
        {
            //发送一个字符串和一个int类型数据
            MsgDispatcher.SendLogicMsg(this,"Test Msg","This is a test",1);
        }
    }
}
