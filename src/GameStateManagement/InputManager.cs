using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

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
        /// MenuEntriesScreen Draw slides text left during TransitionOn and right in every other
        /// state.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }


    #endregion
}
