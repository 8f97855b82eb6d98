// Stand-in for the EasyTouch plug-in (namespace HedgehogTeam.EasyTouch): EasyTouch.current is the
// gesture of this frame, null without touch. There is no touch input here: the host sets current.
namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch
    {
        public enum EvtType
        {
            None,
            On_TouchDown2Fingers,
        }

        public static Gesture current { get; set; }
    }

    public class Gesture
    {
        public EasyTouch.EvtType type;
    }
}
