

namespace ClosedCAVE.Graphic.Resolutions {
    /// <summary>
    /// Process-wide singleton, created eagerly with the static field, through which the current
    /// resolution layout is read.
    /// </summary>
    public class ResolutionFactory {
        private static ResolutionFactory instance = new ResolutionFactory();
    
        private IResolution resolution = null;

        private ResolutionFactory() {
            
        }

        public static ResolutionFactory Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// Has no setter, so this stays null for as long as no code inside the class assigns the
        /// field.
        /// </summary>
        public IResolution Resolution {
            get {
                return resolution;
            }
            
        }

    }
}
