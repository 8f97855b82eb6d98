/*
 * Marks a class that sends messages through MsgDispatcher.
 */
namespace EvriDor
{
    public interface IMsgSender
    {
    }
}
