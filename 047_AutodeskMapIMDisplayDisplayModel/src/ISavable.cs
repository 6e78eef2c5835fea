namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// An object that writes itself to a repository.
    /// </summary>
    public interface ISavable
    {
        void Save(IDisplayModelRepository repository);

        void SaveAs(IDisplayModelRepository repository, string fileResourceId, bool overwrite);

        bool CanWrite(IDisplayModelRepository repository);
    }
}
