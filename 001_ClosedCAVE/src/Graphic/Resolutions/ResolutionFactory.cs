

/*
 * Holds one process-wide instance, created eagerly, that stores the current screen layout; callers
 * reach it through Instance and swap the layout by setting Resolution.
 */
namespace ClosedCAVE.Graphic.Resolutions {
    public class ResolutionFactory {
        private static ResolutionFactory instance = new ResolutionFactory();
    
        private IResolution resolution = null;

        /// <summary>
        /// Private, so no other instance can exist.
        /// </summary>
        private ResolutionFactory() {
            
        }

        public static ResolutionFactory Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// Stays null until a layout is set.
        /// </summary>
        public IResolution Resolution {
            get {
                return resolution;
            }
            set {
                resolution = value;
            }
        }

    }
}
