using System;
using System.IO;
using System.Xml.Serialization;

namespace PluginCommon.Utils
{
    /// <summary>
    /// Keeps a preferences object in an XML file.
    /// </summary>
    public class PreferencesManager<T> where T : new()
    {
        private readonly string _path;

        /// <summary>
        /// Loads the file at path. A missing or unreadable file starts from the defaults of T.
        /// </summary>
        public PreferencesManager(string path)
        {
            _path = path;
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    Preferences = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                Preferences = new T();
            }
        }

        public T Preferences { get; }

        /// <returns>True if the preferences are written, false otherwise.</returns>
        public bool Write()
        {
            try
            {
                using (var stream = File.Create(_path))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, Preferences);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
