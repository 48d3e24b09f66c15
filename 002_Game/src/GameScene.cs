/*
 * Runs a sequence of six levels. Enable rebuilds the list of level names and starts the level at
 * mCurrentLevel. StartLevel disables and drops the scene's current labels and objects, builds the
 * Level subclass that matches the name, initializes and enables it, and adds it along with a
 * LevelLabel that draws it. RepeatLevel restarts the same index. NextLevel advances the index and,
 * past the last level, wraps to zero and triggers CHANGE_GAME_STATE with "MainMenu" instead of
 * starting a level.
 */
using Game.Gottesdienst;
using Game.Interface;
using Game.Levels;
using System;
using System.Collections.Generic;
using static ClosedCAVE.GameEngine;
using ClosedCAVE.GameObject;
using ClosedCAVE.Scene;
using ClosedCAVE.Interface;

namespace Game
{
    /// <summary>
    /// The game scene is the scene in which the core game takes place
    /// </summary>
    public class GameScene : ClosedCAVE.Scene.Scene
    {
        /// <summary>
        /// Index into Levels; it starts at zero, is increased by NextLevel and goes back to zero
        /// after the last level.
        /// </summary>
        private int mCurrentLevel;
        private List<string> Levels;
        public GameScene()
            : base("Game")
        {

        }

        public override void Enable()
        {
            base.Enable();
            // The list is rebuilt on every Enable, so enabling again does not append duplicate
            // names. mCurrentLevel is not reset here, so play resumes at the stored index.
            Levels = new List<string>();
            Levels.Add("Level 0");
            Levels.Add("Level 1");
            Levels.Add("Level 2");
            Levels.Add("Level 3");
            Levels.Add("Level 4");
            Levels.Add("Level 5");
            StartLevel();
        }

        private void StartLevel()
        {
            // Disabling before clearing lets the old LevelLabel remove its key and score
            // listeners. Without this it would keep reacting to input for the previous level.
            foreach (UILabel label in mLabels)
            {
                label.Disable();
            }

            foreach (ObjectHandle obj in mObjects)
            {
                obj.Disable();
            }

            mLabels.Clear();
            mObjects.Clear();

            Level lLevel;
            // Any name not matched here falls through to Level5.
            if (Levels[mCurrentLevel] == "Level 0")
                lLevel = new Level0();
            else if (Levels[mCurrentLevel] == "Level 1")
                lLevel = new Level1();
            else if (Levels[mCurrentLevel] == "Level 2")
                lLevel = new Level2();
            else if (Levels[mCurrentLevel] == "Level 3")
                lLevel = new Level3();
            else if (Levels[mCurrentLevel] == "Level 4")
                lLevel = new Level4();
            else
                lLevel = new Level5();

            lLevel.InitLevel();
            lLevel.Enable();

            AddObject(ObjectFactory.CreateObjectHandle(lLevel));
            LevelLabel lLevelLabel = new LevelLabel(lLevel);
            lLevelLabel.Enable();
            AddLabel(lLevelLabel);
        }

        public void RepeatLevel()
        {
            StartLevel();
        }

        public void NextLevel()
        {
            mCurrentLevel++;
            // With six names, NextLevel from index 5 gives 6. That wraps to 0 and returns to the
            // menu without starting a level.
            if (mCurrentLevel >= Levels.Count)
            {
                mCurrentLevel = 0;
                EventManager.TriggerEvent(ClosedCAVE.Events.SystemEvents.CHANGE_GAME_STATE.EventType, "MainMenu");
            }
            else
            {
                StartLevel();
            }
        }

        public override void Disable()
        {
            base.Disable();
        }
    }
}
