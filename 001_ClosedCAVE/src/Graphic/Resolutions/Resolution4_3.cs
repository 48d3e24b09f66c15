using System;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Resolutions {
    /// <summary>
    /// Layout for 4:3 screens; both position accessors throw NotImplementedException when called.
    /// </summary>
    public class Resolution4_3 : Resolution {

        public override Vector3F GetActorPosition(string name) {
            throw new NotImplementedException();
        }

        public override void SetActorPosition(string name, Vector3F pos) {
            throw new NotImplementedException();
        }
    }
}
