/*
 * Holds static state shared by every screen and game object: a random source, audio objects and
 * volumes, camera matrices, models, the live lists of players, ships, bullets, walls and extras,
 * the score and round counters, gameplay tuning values, textures and a font. Textures, models,
 * fonts and audio objects have no initializer and stay null until assigned; MenuScreen reads
 * logoTexture in a field initializer, so it must be set before any menu screen is built.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace Paint_Wars
{
    class Globals
    {
        public static Random random = new Random();

        // audio variables 
        public static AudioEngine engine;
        public static SoundBank soundBank;
        public static WaveBank waveBank;
        public static AudioListener listener;
        public static int musicVolume = 8;
        public static int sfxVolume = 8;


        public static Matrix cameraProjectionMatrix = Matrix.Identity;
        public static Matrix cameraViewMatrix = Matrix.Identity;

        public enum WeaponType { STANDARD = 0, RICOCHET, FAST, BOMB };
        public static Model shipModel, bulletModel, wallModel,extraBounceModel;
        public static List<Player> playerList = new List<Player>();
        public static List<Ship> shipList = new List<Ship>();
        public static List<Bullet> bulletList = new List<Bullet>();
        public static List<Wall> wallList = new List<Wall>();
        public static List<Extra> extraList = new List<Extra>();

        public static Score score = new Score();
        /// <summary>
        /// LobbyScreen resets round to 1 when a game starts and moves maxRounds in steps of 5, so
        /// from the default of 15 it only takes multiples of 5 between 5 and 100.
        /// </summary>
        public static int round = 1;
        public static int maxRounds = 15;

        /// <summary>
        /// A single shared Debug, so its line buffer gathers writes from every caller.
        /// </summary>
        public static Debug debug = new Debug();

        //game variable, may need to be adjusted when bullet size and frequency is adjusted
        public static float maxShipSpeed = 150f;
        public static float minShipSpeed = 1f;
        public static float shipAcceleration = 1f;
        public static float shipDeceleration = 1f;
        public static float bulletSpeed = 250f;
        public static double timeBetweenBullets = 200;

        public static float energyDrainNormalShot = 10f;
        public static float energyDrainBombShot = 15f;

        public static Texture2D paperTexture;
        public static Texture2D logoTexture, shipTexture, bulletTexture, bombTexture, extraReflectionTexture, extraBombTexture, extraFastTexture, controllerTexture, xButtonTex, yButtonTex;

        public static SpriteFont scoreFont;
    }
}
