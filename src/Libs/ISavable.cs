namespace Libs
{
    /// <summary>
    /// Something that loads and saves its own state.
    /// </summary>
    public interface ISavable
    {
        void Load();
        void Save();
    }
}
