using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace DevOperate
{
    /// <summary>Preset files (a DevFactory) exported and imported as JSON; without a path the user picks the file.</summary>
    public static class FileWork
    {
        /// <summary>Writes f to path; false when the user picked no file.</summary>
        public static bool OutToJsFile(object f, string path = null)
        {
            path = path ?? PickFile(true);
            if (path == null)
                return false;
            File.WriteAllText(path, JsonConvert.SerializeObject(f, Formatting.Indented));
            return true;
        }

        /// <summary>Reads f from path: 0 when it was read, 1 when the user picked no file or it holds none.</summary>
        public static int InToJsFile<T>(out T f, string path = null)
        {
            f = default(T);
            path = path ?? PickFile(false);
            if (path == null)
                return 1;
            try
            {
                f = JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
            }
            catch (JsonException)
            {
                return 1;
            }
            return f == null ? 1 : 0;
        }

        /// <summary>The JSON file the user picks to save to or open; null when none.</summary>
        private static string PickFile(bool save)
        {
            FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            dialog.Filter = "JSON|*.json";
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
