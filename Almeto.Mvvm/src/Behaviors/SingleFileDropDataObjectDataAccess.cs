/*
 * Ignores the format it is given and reads only the file-drop list, returning its first path; an
 * empty or non-array value gives null.
 */
using System.Windows;

namespace Almeto.Mvvm.Behaviors
{
    public class SingleFileDropDataObjectDataAccess : IDataObjectDataAccess
    {
        public bool HasData(IDataObject dObj, string defaultDataFormat)
        {
            return dObj.GetDataPresent(DataFormats.FileDrop);
        }

        public object GetData(IDataObject dObj, string defaultDataFormat)
        {
            var data = dObj.GetData(DataFormats.FileDrop);
            var files = data as string[];
            if (files == null || files.Length == 0)
                return null;
            return files[0];
        }
    }
}
