using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using Paint_Wars;

namespace GameStateManagement
{
    public struct NeutralInput
    {
        public Vector2 MovementDirection;
        public Vector2 FireDirection;
        public bool WantsToFire;
    }



    #region Enums, Structs


    /// <summary>
    /// Helper enum describing the state of a screen transition.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// MenuScreen.Draw slides text left during TransitionOn and right in every other
        /// state.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }


    #endregion

    /// <summary>
    /// Runs gamepad vibrations: each one starts a pad's motors and stops them once its time is up.
    /// </summary>
    public class InputManager
    {
        List<ControllerEvent> controllerEvents = new List<ControllerEvent>();

        public void AddVibration(GameTime gameTime, PlayerIndex player, int milliseconds, float leftMotor, float rightMotor)
        {
            // A new vibration replaces one still running on the same pad.
            controllerEvents.RemoveAll(e => e.player == player);

            ControllerEvent controllerEvent;
            controllerEvent.timeToDie = (int)gameTime.TotalGameTime.TotalMilliseconds + milliseconds;
            controllerEvent.player = player;
            controllerEvent.leftMotor = leftMotor;
            controllerEvent.rightMotor = rightMotor;
            controllerEvents.Add(controllerEvent);

            GamePad.SetVibration(player, leftMotor, rightMotor);
        }

        public void Update(GameTime gameTime)
        {
            for (int i = controllerEvents.Count - 1; i >= 0; i--)
            {
                if (gameTime.TotalGameTime.TotalMilliseconds > controllerEvents[i].timeToDie)
                {
                    GamePad.SetVibration(controllerEvents[i].player, 0, 0);
                    controllerEvents.RemoveAt(i);
                }
            }
        }
    }
}
