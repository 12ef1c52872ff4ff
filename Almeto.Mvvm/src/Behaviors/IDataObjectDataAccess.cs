using System.Windows;

namespace Almeto.Mvvm.Behaviors
{
    /// <summary>
    /// Decides for DropBehavior whether dropped data is present and what is passed to its command.
    /// </summary>
    public interface IDataObjectDataAccess
    {
        bool HasData(IDataObject dObj, string defaultDataFormat);

        object GetData(IDataObject dObj, string defaultDataFormat);
    }
}
