namespace Game
{
    /// <summary>
    /// The save slots; the name is the slot's file name and the int is stored in config.dat.
    /// </summary>
    public enum saveType
    {
        NONE = 0,
        FIRSSAVE = 1,
        SCCONDSAVE = 2,
        THIRDSAVE = 3
    }

    /// <summary>
    /// One save slot as config.dat keeps it.
    /// </summary>
    public class SaveInfo
    {
        public saveType type;
        public bool isNewChapter;
        public int index;
        public string time;
        public string name;
        public float percent;
    }
}
