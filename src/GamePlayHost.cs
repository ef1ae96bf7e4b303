/*
 * Sets up each round of play by rebuilding the arena and the ships in the shared Globals lists. A
 * new instance starts at level 0, or at level 2 in trial mode. Each Reset clears the bullets,
 * moves to the next level, and has ResetLevel replace every wall and extra with that level's
 * layout. It then recreates one ship for each entry in Globals.playerList. Because everything
 * lives in Globals, whatever other code held in those lists before Reset is discarded.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Paint_Wars
{
    class GamePlayHost
    {
        /// <summary>
        /// Starts false and becomes true only at the end of Reset. Nothing in this class sets it
        /// back to false.
        /// </summary>
        private bool isResetDone;
        /// <summary>
        /// Selects the layout that ResetLevel builds, which matches only the values 1 to 5. It is 0
        /// or 2 before the first Reset.
        /// </summary>
        private int level;

        public GamePlayHost()
        {
            isResetDone = false;

            level = 0;

            // Reset never advances the level in trial mode, so trial play stays on layout 2 for
            // every round.
            if (Guide.IsTrialMode)
            {
                level = 2;
            }

        }

        public void Reset()
        {
            // Clearing the bullets first means no shot from the previous round carries into the
            // rebuilt arena.
            Globals.bulletList.Clear();

            if (!Guide.IsTrialMode)
            {
                // Outside trial mode the first Reset moves the level from 0 to 1, so layout 1 is
                // the first one built.
                level++;
            }

            // After level 5 the increment gives 6, which wraps to 1. The layouts therefore cycle
            // 1, 2, 3, 4, 5, 1, and so on.
            if (level == 6)
            {
                level = 1;
            }
            // The arena is rebuilt before the ships are recreated. Any level outside 1 to 5 would
            // leave both lists empty.
            ResetLevel();

            //reset ships
            Globals.shipList.Clear();
            // The ship list is cleared just before this loop, so each Reset leaves exactly one
            // ship per player, with none left over from the previous round.
            foreach (Player player in Globals.playerList)
            {
                // Player.Index chooses the two vectors passed to Ship. Indices 0, 1 and 2 each
                // have their own branch, and any other index uses the final branch. The second
                // vector puts the ships at x -250 or 250 and z -110 or 130, while the first vector
                // differs for each slot.
                if (player.Index == 0)
                {
                    Ship ship = new Ship(player, new Vector3(1.0f, 0.0f, 0.0f), new Vector3(-250.0f, 0.0f, -110.0f));
                    Globals.shipList.Add(ship);
                }
                else if (player.Index == 1)
                {
                    Ship ship = new Ship(player, new Vector3(0.0f, 0.0f, 1.0f), new Vector3(250.0f, 0.0f, -110.0f));
                    Globals.shipList.Add(ship);
                }
                else if (player.Index == 2)
                {
                    Ship ship = new Ship(player, new Vector3(0.0f, 0.5f, 0.0f), new Vector3(-250.0f, 0.0f, 130.0f));
                    Globals.shipList.Add(ship);
                }
                else
                {
                    Ship ship = new Ship(player, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(250.0f, 0.0f, 130.0f));
                    Globals.shipList.Add(ship);
                }
            }


            // This is reached only after all walls, extras and ships have been added.
            isResetDone = true;
        }

        public bool Update(GameTime gameTime)
        {
            return isResetDone || true;
        }

        /// <summary>
        /// Each if tests a different level value, so at most one layout is built. The lists are
        /// cleared first so pieces from the previous level never remain.
        /// </summary>
        private void ResetLevel()
        {
            Globals.wallList.Clear();
            Globals.extraList.Clear();

            if (level == 1)
            {
                // Every level starts with the same four walls. Two have the flag true, length 540,
                // start at x -270 and sit at z -130 and 150; 540 is the distance from -270 to 270.
                // The other two have the flag false, length 283, start at z -131.5 and sit at x
                // -270 and 270; 283 is the distance from -131.5 to 151.5.
                Wall wall1 = new Wall(new Vector3(-270.0f, 0.0f, -130.0f), true, 540.0f);
                Globals.wallList.Add(wall1);
                Wall wall2 = new Wall(new Vector3(-270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall2);
                Wall wall4 = new Wall(new Vector3(-270.0f, 0.0f, 150.0f), true, 540.0f);
                Globals.wallList.Add(wall4);
                Wall wall3 = new Wall(new Vector3(270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall3);
                Extra extra1 = new Extra(new Vector3(0.0f, 0.0f, 10.0f));
                Globals.extraList.Add(extra1);
            }
            if (level == 2)
            {
                Wall wall1 = new Wall(new Vector3(-270.0f, 0.0f, -130.0f), true, 540.0f);
                Globals.wallList.Add(wall1);
                Wall wall2 = new Wall(new Vector3(-270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall2);
                Wall wall4 = new Wall(new Vector3(-270.0f, 0.0f, 150.0f), true, 540.0f);
                Globals.wallList.Add(wall4);
                Wall wall3 = new Wall(new Vector3(270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall3);
                // Level 2 adds two flag-true walls of length 200 that start at x -100, at z -45
                // and 65. Its extras sit on x 0 at z -81.5 and 100.
                Wall wall5 = new Wall(new Vector3(-100.0f, 0.0f, -45.0f), true, 200.0f);
                Globals.wallList.Add(wall5);
                Wall wall6 = new Wall(new Vector3(-100.0f, 0.0f, 65.0f), true, 200.0f);
                Globals.wallList.Add(wall6);
                Extra extra1 = new Extra(new Vector3(0.0f, 0.0f, -81.5f));
                Extra extra2 = new Extra(new Vector3(0.0f, 0.0f, 100.0f));
                Globals.extraList.Add(extra1);
                Globals.extraList.Add(extra2);
            }
            if (level == 3)
            {
                Wall wall1 = new Wall(new Vector3(-270.0f, 0.0f, -130.0f), true, 540.0f);
                Globals.wallList.Add(wall1);
                Wall wall2 = new Wall(new Vector3(-270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall2);
                Wall wall4 = new Wall(new Vector3(-270.0f, 0.0f, 150.0f), true, 540.0f);
                Globals.wallList.Add(wall4);
                Wall wall3 = new Wall(new Vector3(270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall3);
                // Level 3 adds flag-true walls of length 90 at z 10, starting at x -270 and 180;
                // 180 + 90 gives 270, the x of the right outer wall. It also adds one flag-false
                // wall of length 140 at x 0 from z -60, with extras at x -45 and 45.
                Wall wall5 = new Wall(new Vector3(-270.0f, 0.0f, 10.0f), true, 90.0f);
                Globals.wallList.Add(wall5);
                Wall wall6 = new Wall(new Vector3(180.0f, 0.0f, 10.0f), true, 90.0f);
                Globals.wallList.Add(wall6);
                Wall wall7 = new Wall(new Vector3(0.0f, 0.0f, -60.0f), false, 140.0f);
                Globals.wallList.Add(wall7);
                Extra extra1 = new Extra(new Vector3(-45.0f, 0.0f, 10.0f));
                Extra extra2 = new Extra(new Vector3(45.0f, 0.0f, 10.0f));
                Globals.extraList.Add(extra1);
                Globals.extraList.Add(extra2);
            }
            if (level == 4)
            {
                Wall wall1 = new Wall(new Vector3(-270.0f, 0.0f, -130.0f), true, 540.0f);
                Globals.wallList.Add(wall1);
                Wall wall2 = new Wall(new Vector3(-270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall2);
                Wall wall4 = new Wall(new Vector3(-270.0f, 0.0f, 150.0f), true, 540.0f);
                Globals.wallList.Add(wall4);
                Wall wall3 = new Wall(new Vector3(270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall3);
                // Level 4 adds flag-false walls of length 120 at x -140 and 140 from z -50.5, plus
                // a short flag-true wall of length 40 from x -20. Its extras sit on x 0 at z -100
                // and 120.
                Wall wall5 = new Wall(new Vector3(-140.0f, 0.0f, -50.5f), false, 120.0f);
                Globals.wallList.Add(wall5);
                Wall wall6 = new Wall(new Vector3(140.0f, 0.0f, -50.5f), false, 120.0f);
                Globals.wallList.Add(wall6);
                Wall wall7 = new Wall(new Vector3(-20.0f, 0.0f, 10.5f), true, 40.0f);
                Globals.wallList.Add(wall7);
                Extra extra1 = new Extra(new Vector3(0.0f, 0.0f, -100.0f));
                Extra extra2 = new Extra(new Vector3(0.0f, 0.0f, 120.0f));
                Globals.extraList.Add(extra1);
                Globals.extraList.Add(extra2);
            }
            if (level == 5)
            {
                Wall wall1 = new Wall(new Vector3(-270.0f, 0.0f, -130.0f), true, 540.0f);
                Globals.wallList.Add(wall1);
                Wall wall2 = new Wall(new Vector3(-270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall2);
                Wall wall4 = new Wall(new Vector3(-270.0f, 0.0f, 150.0f), true, 540.0f);
                Globals.wallList.Add(wall4);
                Wall wall3 = new Wall(new Vector3(270.0f, 0.0f, -131.5f), false, 283.0f);
                Globals.wallList.Add(wall3);
                // Level 5 is mirrored about x 0. Four flag-false walls of length 51.5 sit at x -80
                // and 80, starting at z -80 and 48.5. Four flag-true walls of length 70 start at x
                // -150 and 80; -150 + 70 gives -80, and 80 + 70 gives 150.
                Wall wall5 = new Wall(new Vector3(-80.0f, 0.0f, -80.0f), false, 51.5f);
                Globals.wallList.Add(wall5);
                Wall wall6 = new Wall(new Vector3(80.0f, 0.0f, -80.0f), false, 51.5f);
                Globals.wallList.Add(wall6);
                Wall wall7 = new Wall(new Vector3(-80.0f, 0.0f, 48.5f), false, 51.5f);
                Globals.wallList.Add(wall7);
                Wall wall8 = new Wall(new Vector3(80.0f, 0.0f, 48.5f), false, 51.5f);
                Globals.wallList.Add(wall8);
                Wall wall9 = new Wall(new Vector3(-150.0f, 0.0f, -30.0f), true, 70.0f);
                Globals.wallList.Add(wall9);
                Wall wall10 = new Wall(new Vector3(80.0f, 0.0f, -30.0f), true, 70.0f);
                Globals.wallList.Add(wall10);
                Wall wall11 = new Wall(new Vector3(-150.0f, 0.0f, 50.0f), true, 70.0f);
                Globals.wallList.Add(wall11);
                Wall wall12 = new Wall(new Vector3(80.0f, 0.0f, 50.0f), true, 70.0f);
                Globals.wallList.Add(wall12);
                Extra extra1 = new Extra(new Vector3(0.0f, 0.0f, 10.0f));
                Globals.extraList.Add(extra1);
            }
        }
    }
}
