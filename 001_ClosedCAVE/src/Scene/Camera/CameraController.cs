/*
 * Moves a camera with the arrow keys. After Enable it listens for arrow-key press and release
 * events and keeps a running movement direction from them, and OnUpdate turns that direction into
 * camera moves scaled by the frame time. Disable removes the same listeners.
 */
using ClosedCAVE.Helper.Logging;
using ClosedCAVE.Input;
using ClosedCAVE.Helper.Math;
using ClosedCAVE.Process;
using OpenTK.Input;


namespace ClosedCAVE.Scene.Camera
{
    public class CameraController
    {
        private Camera mCamera;
        /// <summary>
        /// Holds the net count of held keys per axis: a press adds one and the matching release
        /// takes it away, so holding Up and Down together gives Z = 0.
        /// </summary>
        private Vector3F mMovement;

        public CameraController(Camera pCamera)
        {
            mCamera = pCamera;
        }
        
        public void Enable()
        {
            GameEngine.EventManager.RegisterEventListener(InputEvents.ARROW_KEY_PRESSED.EventType, OnArrowKeyPressed);
            GameEngine.EventManager.RegisterEventListener(InputEvents.ARROW_KEY_RELEASED.EventType, OnArrowKeyReleased);
        }


        public void Disable()
        {
            GameEngine.EventManager.RemoveEventListener(InputEvents.ARROW_KEY_PRESSED.EventType, OnArrowKeyPressed);
            GameEngine.EventManager.RemoveEventListener(InputEvents.ARROW_KEY_RELEASED.EventType, OnArrowKeyReleased);
        }


        public void OnArrowKeyPressed(int pEventType, object pEventData)
        {
            // The event data must be a boxed KeyCode; any other type makes the cast throw.
            ClosedCAVE.Input.KeyCode pressedKey = (ClosedCAVE.Input.KeyCode)pEventData;

            switch (pressedKey)
            {
                case ClosedCAVE.Input.KeyCode.Up:
                    mMovement.Z += 1;
                    break;
                case ClosedCAVE.Input.KeyCode.Down:
                    mMovement.Z -= 1;
                    break;
                case ClosedCAVE.Input.KeyCode.Left:
                    // Left is +X, the camera's sidewards axis, and Right is -X.
                    mMovement.X += 1;
                    break;
                case ClosedCAVE.Input.KeyCode.Right:
                    mMovement.X -= 1;
                    break;
                default:
                    break;
            }
        }

        public void OnArrowKeyReleased(int pEventType, object pEventData)
        {
            // Undoes exactly what the press added, so the counts return to zero only if each
            // release is paired with a press received while enabled.
            ClosedCAVE.Input.KeyCode releasedKey = (ClosedCAVE.Input.KeyCode)pEventData;
            switch (releasedKey)
            {
                case ClosedCAVE.Input.KeyCode.Up:
                    mMovement.Z -= 1;
                    break;
                case ClosedCAVE.Input.KeyCode.Down:
                    mMovement.Z += 1;
                    break;
                case ClosedCAVE.Input.KeyCode.Left:
                    mMovement.X -= 1;
                    break;
                case ClosedCAVE.Input.KeyCode.Right:
                    mMovement.X += 1;
                    break;
                default:
                    break;
            }
        }

        public void OnUpdate(int pDeltaTime)
        {
            // Example: with Up held and a 16 ms frame, the camera moves 16 * 0.01 * 1 = 0.16 units
            // along +Z, which is 10 units per second per held key.
            mCamera.MoveForward(pDeltaTime * 0.01f * mMovement.Z);
            mCamera.MoveSidewards(pDeltaTime * 0.01f * mMovement.X);
        }
    }
}
