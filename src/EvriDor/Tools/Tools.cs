/*
 * Holds a single shared, mutable static string named mode_id.
 */
using UnityEngine;

namespace EvriDor.Tools
{
    public class Tools
    {
        public static string mode_id = "swjm";
    }
}
