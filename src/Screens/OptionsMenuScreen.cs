/*
 * Provides an options menu for Globals.musicVolume and Globals.sfxVolume. Pressing left or right
 * on an entry changes its value, which wraps within 0 to 10, and the entry text is rebuilt after
 * every change. A Back entry cancels the screen. Each change to the effects volume plays a sample
 * cue at the new level. Draw adds the shared controller picture, which slides and fades with the
 * screen transition.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GameStateManagement;
#endregion

namespace Paint_Wars.Screens
{

    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and lets the user set the music and sound effect volume.
    /// </summary>
    internal class OptionsMenuScreen : MenuScreen
    {
        #region Fields
        private MenuEntry musicVolumeMenuEntry;
        private MenuEntry sfxVolumeMenuEntry;

        private Vector2 texPosition;
        private Vector2 texOrigin;
        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options")
        {
            // Centers the picture's origin so texPosition marks its middle.
            texOrigin = new Vector2(Globals.controllerTexture.Width / 2, Globals.controllerTexture.Height / 2);


            // Create our menu entries.
            musicVolumeMenuEntry = new MenuEntry(string.Empty);
            sfxVolumeMenuEntry = new MenuEntry(string.Empty);

            SetMenuEntryText();

            MenuEntry back = new MenuEntry("Back");

            // Hook up menu event handlers.
            musicVolumeMenuEntry.Left += MusicVolumeMenuEntryLeft;
            musicVolumeMenuEntry.Right += MusicVolumeMenuEntryRight;

            sfxVolumeMenuEntry.Left += SfxVolumeMenuEntryLeft;
            sfxVolumeMenuEntry.Right += SfxVolumeMenuEntryRight;

            // Back closes the screen the same way as cancel input.
            back.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(musicVolumeMenuEntry);
            MenuEntries.Add(sfxVolumeMenuEntry);
            MenuEntries.Add(back);
        }


        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
            musicVolumeMenuEntry.Text = "Music Volume : " + Globals.musicVolume;
            sfxVolumeMenuEntry.Text = "SFX Volume   : " + Globals.sfxVolume;
        }


        #endregion

        #region Event handlers

        void MusicVolumeMenuEntryRight(object sender, PlayerIndexEventArgs e)
        {
            Globals.musicVolume++;
            // Going right from 10 wraps to 0.
            if(Globals.musicVolume > 10)
                Globals.musicVolume = 0;

            SetMenuEntryText();

        }

        void MusicVolumeMenuEntryLeft(object sender, PlayerIndexEventArgs e)
        {
            Globals.musicVolume--;
            // Going left from 0 wraps to 10.
            if (Globals.musicVolume < 0)
                Globals.musicVolume = 10;

            SetMenuEntryText();

        }

        /// <summary>
        /// Event handler for when the Sound Effects Volume menu entry is selected.
        /// </summary>
        void SfxVolumeMenuEntryRight(object sender, PlayerIndexEventArgs e)
        {
            Globals.sfxVolume++;
            if (Globals.sfxVolume > 10)
                Globals.sfxVolume = 0;

            // The sample plays before the label changes, at the level just set.
            PlayExampleSound();
            SetMenuEntryText();
        }

        void SfxVolumeMenuEntryLeft(object sender, PlayerIndexEventArgs e)
        {
            Globals.sfxVolume--;
            if (Globals.sfxVolume < 0)
                Globals.sfxVolume = 10;

            PlayExampleSound();
            SetMenuEntryText();
        }

        private void PlayExampleSound()
        {
            Cue cue = Globals.soundBank.GetCue("button-21");
            // Uses the same mapping as the game music: 0 gives -45 and 10 gives 6.
            cue.SetVariable("Volume", -45 + Globals.sfxVolume * 5.1f);
            cue.Play();
        }


        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            texPosition.X = 540;
            texPosition.Y = 500;

            // Squaring eases the slide: at a transition position of 0.5 the offset is 0.25, which
            // moves the picture 64 pixels left while turning on or 128 pixels right otherwise.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                texPosition.X -= transitionOffset * 256;
            else
                texPosition.X += transitionOffset * 512;

            // The alpha follows the screen transition so the picture fades with the menu.
            Color col = new Color(255, 255, 255, TransitionAlpha);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
            spriteBatch.Draw(Globals.controllerTexture, texPosition, null, col,
                    0, texOrigin, 1.0f, SpriteEffects.None, 0.5f);
            spriteBatch.End();

        }

        #endregion
    }
}
