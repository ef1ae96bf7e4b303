/*
 * Holds game-wide enums and the record of one running gamepad vibration.
 */
namespace Paint_Wars
{
    public enum ExtraState
    {
        Waiting, Appearing, Active, Picked
    }


    public enum InputMode
    {
        Normal,
        Southpaw
    }


    public struct ControllerEvent 
    {
        /// <summary>
        /// Absolute total game time in milliseconds after which the pad's motors are stopped.
        /// </summary>
        public int timeToDie;
        public Microsoft.Xna.Framework.PlayerIndex player;
        public float leftMotor;
        public float rightMotor;
    }
}
