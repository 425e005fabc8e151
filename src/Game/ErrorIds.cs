namespace Game
{
    /// <summary>
    /// Ids of the messages UIManager.showErrorMsg shows, keys of the language files.
    /// </summary>
    public enum ErrorIds
    {
        GateOpened = 1005,
        ColorSImple = 1006
    }
}
