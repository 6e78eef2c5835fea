namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// An object of a display model that is stored as a file resource of a repository.
    /// </summary>
    public interface IDisplayModelItem
    {
        string ResourceId { get; set; }

        string FileName { get; }

        bool IsSaved { get; }

        void SetResourceId(string newResourceId);

        void Load(IDisplayModelRepository repository, string fileResourceId);

        void Delete(IDisplayModelRepository repository, bool deep);

        void Validate();
    }
}
