using System;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Resolutions {
    /// <summary>
    /// Layout for 4:3 screens; positions are kept by actor name in the base dictionary.
    /// </summary>
    public class Resolution4_3 : Resolution {

        public override Vector3F GetActorPosition(string name) {
            return mActorPositions[name];
        }

        public override void SetActorPosition(string name, Vector3F pos) {
            mActorPositions[name] = pos;
        }
    }
}
