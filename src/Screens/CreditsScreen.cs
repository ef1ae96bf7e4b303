namespace Paint_Wars.Screens
{
    /// <summary>
    /// The credits, opened from the main menu. Back, or cancel, returns to it.
    /// </summary>
    class CreditsScreen : MenuScreen
    {
        public CreditsScreen()
            : base("Credits")
        {
            MenuEntry backMenuEntry = new MenuEntry("Back");

            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(backMenuEntry);
        }
    }
}
