/*
 * Declares the two gameplay phases, Intro and Playing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;


namespace Paint_Wars.Screens
{
    public enum GameplayState
    {
        Intro, Playing
    }
}
