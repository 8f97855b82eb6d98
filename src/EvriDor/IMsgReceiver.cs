/*
 * Marks a class that registers message callbacks with MsgDispatcher.
 */
namespace EvriDor
{
    public interface IMsgReceiver
    {
    }
}
