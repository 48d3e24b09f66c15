/*
 * Declares lookup and storage of Vector3F positions keyed by actor name.
 */
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Resolutions {
    public interface IResolution {
        Vector3F GetActorPosition(string name);
        void SetActorPosition(string name, Vector3F pos);
    }
}
