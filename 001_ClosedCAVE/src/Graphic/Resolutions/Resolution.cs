/*
 * Abstract screen layout whose subclasses read and write actor positions, keyed by actor name, in
 * the shared protected dictionary.
 */
using System;
using System.Collections.Generic;
using ClosedCAVE.Helper.Math;

namespace ClosedCAVE.Graphic.Resolutions {
    public abstract class Resolution : IResolution {
        protected Dictionary<String, Vector3F> mActorPositions = new Dictionary<String, Vector3F>();
        public abstract Vector3F GetActorPosition(String name);
        public abstract void SetActorPosition(String name, Vector3F pos);


    }
}
