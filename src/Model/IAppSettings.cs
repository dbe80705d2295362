/*
 * Declares a settings store keyed by name, with untyped object values and an explicit Save.
 */
using System.IO.IsolatedStorage;

namespace MyTrax.Model
{
    // manages access to settings
    public interface IAppSettings
    {
        object GetProperty(string name, object default_value);
        void SetProperty(string name, object value);

        void Save();
    }
}
