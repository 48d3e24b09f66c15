using System;

namespace ClosedCAVE.Audio {
    /*
    Priorities for Sounds (min: 100 max: 0)
    */
    public enum SoundPriority {
        /// <summary>
        /// A higher value means a higher priority: Highest is 100 and Lowest is 0.
        /// </summary>
        Highest = 100,
        High = 80,
        Action = 60,
        Tension = 40,
        Ambient = 20,
        Lowest = 0
    }


    /*
        Different kinds of sound-types
    */
    public enum SoundTypes {
        Music,
        Effect,
        Voice,
        Interface
    }
}
