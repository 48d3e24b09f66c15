/*
 * Owns the scene list and drives per-frame input, update and rendering, enabling and disabling
 * scenes by name. Added scenes are created and loaded at once but wait in a pending list until the
 * next OnUpdate, which moves them in, in add order, before updating the enabled scenes. The
 * indexer and SceneExists see only joined scenes, while EnableScene, DisableScene and RemoveScene
 * also reach pending ones.
 */
using OpenTK.Graphics.OpenGL;
using System.Collections.Generic;

namespace ClosedCAVE.Scene
{
    public class SceneManager
    {
        private List<Scene> mScenes;
        private List<Scene> mScenesToAdd;

        private KeyboardController mKeyboardController;
        private MouseController mMouseController;

        public Scene this[string pSceneName] 
        {
            get 
            {
                foreach (Scene scene in mScenes) 
                {
                    if (scene.SceneName == pSceneName)
                        return scene;
                }

                return null;
            }
        }

        public SceneManager()
        {
            mScenes = new List<Scene>();
            mScenesToAdd = new List<Scene>();

            mKeyboardController = new KeyboardController();
            mMouseController = new MouseController();
        }

        public void OnInit()
        {
            // A game logic's human views take the keys through their own controllers, which queue
            // the same input events.
            if (GameEngine.Instance.GameLogic == null)
                mKeyboardController.OnInit();
            mMouseController.OnStart(mScenes);

            AddScene(new LoadingScene(), false);
            // The loading scene is still pending here, so EnableScene reaches it through the
            // pending list and it is already enabled when it joins on the first update.
            EnableScene("Loading");
        }

        public void AddScene(Scene pScene, bool pAddImmediately = false)
        {
            // OnCreate and OnLoad run right away even for a deferred add, so the scene is ready
            // before it is ever updated.
            pScene.OnCreate();
            pScene.OnLoad();
            
            if (pAddImmediately)
                mScenes.Add(pScene);
            else
                mScenesToAdd.Add(pScene);
        }

        public bool SceneExists(string pSceneName) 
        {
            foreach (Scene scene in mScenes)
            {
                if (scene.SceneName == pSceneName)
                    return true;
            }
            return false;
        }

        public void OnUpdate(int pDeltaMs)
        {
            // update input controller
            mMouseController.OnUpdate();

            // Joining pending scenes before the foreach keeps mScenes unchanged during
            // enumeration, where a List change would throw; a scene added from inside a scene's
            // OnUpdate therefore needs the default deferred add and joins on the next frame.
            while (mScenesToAdd.Count > 0)
            {
                Scene scene = mScenesToAdd[0];
                mScenesToAdd.RemoveAt(0);
                mScenes.Add(scene);
            }

            foreach (Scene scene in mScenes)
            {
                if (scene.Enabled)
                    scene.OnUpdate(pDeltaMs);
            }
            
        }

        public void OnRender()
        {
            // clear scene first
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            // render the scenes
            foreach (Scene scene in mScenes)
            {
                // Scenes draw in list order into one color and depth buffer cleared above, so a
                // later scene draws after an earlier one.
                if (scene.Enabled)
                    scene.OnRender();
            }
        }

        public void RemoveScene(string pSceneName)
        {
            if (SceneExists(pSceneName))
                mScenes.RemoveAll(scene => scene.SceneName == pSceneName);
            // A scene added but not yet joined is dropped as well.
            mScenesToAdd.RemoveAll(scene => scene.SceneName == pSceneName);
        }

        /// <summary>
        /// Every scene with this name is enabled, pending or joined, since names are not required
        /// to be unique.
        /// </summary>
        public void EnableScene(string pSceneName)
        {
            Scene scene;
            for (int i = 0; i < mScenesToAdd.Count; i++)
            {
                scene = mScenesToAdd[i];
                if (scene.SceneName == pSceneName)
                {
                    scene.Enable();
                }
            }

            for (int i = 0; i < mScenes.Count; i++ )
            {
                scene = mScenes[i];
                if (scene.SceneName == pSceneName)
                {
                    scene.Enable();
                }
            }
        }

        public void DisableScene(string pSceneName)
        {
            Scene scene;
            for (int i = 0; i < mScenesToAdd.Count; i++)
            {
                scene = mScenesToAdd[i];
                if (scene.SceneName == pSceneName)
                {
                    scene.Disable();
                }
            }

            for (int i = 0; i < mScenes.Count; i++)
            {
                scene = mScenes[i];
                if (scene.SceneName == pSceneName)
                {
                    scene.Disable();
                }
            }
        }
    }
}
