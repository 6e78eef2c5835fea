// Stand-in for the framework's container manipulator contract: creates the collection of one key and adds to it.
namespace Autodesk.Map.IM.Collections.Generic
{
    public interface IContainerManipulator<TValue, TContainer>
    {
        TContainer Create();

        void Add(TContainer container, TValue value);
    }
}
