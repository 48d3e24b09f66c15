using System;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Resolutions {
    /// <summary>
    /// Layout for 16:9 screens; both position accessors throw NotImplementedException when called.
    /// </summary>
    public class Resolution16_9 : Resolution {

        public override Vector3F GetActorPosition(string name) {
            throw new NotImplementedException();
        }

        public override void SetActorPosition(string name, Vector3F pos) {
            throw new NotImplementedException();
        }
    }
}
