using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

namespace Syromex.Library
{
    public class IniFile : IDisposable
    {
        private const int BufferSize = 16384;
        private string iniPath;
        private bool watchFile;
        private bool isLoaded;
        private FileSystemWatcher watcher;
        private Dictionary<String, Dictionary<String, String>> sections
            = new Dictionary<string, Dictionary<string, string>>();

        public IniFile()
        {
            SetDefaultPath();
            this.watchFile = true;
        }

        public IniFile(string path) : this(path, true)
        {
        }

        public IniFile(string path, bool watch)
        {
            this.iniPath = path;
            this.watchFile = watch;
        }

        ~IniFile()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.watcher != null)
                    this.watcher.Dispose();
            }

            this.sections = null;
        }

        private void Load()
        {
            if (!this.isLoaded)
            {
                this.sections.Clear();

                if (File.Exists(this.iniPath))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(
                        System.IO.File.Open(this.iniPath, System.IO.FileMode.Open,
                            System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite),
                            true))
                    {
                        Dictionary<String, String> dictSection = null;
                        String line;

                        while ((line = sr.ReadLine()) != null)
                        {
                            if (!String.IsNullOrEmpty(line))
                            {
                                if (line[0] == '[')
                                {
                                    String sectionName;

                                    if (line[line.Length - 1] == ']')
                                    {
                                        sectionName = line.Substring(1, line.Length - 2);
                                    }
                                    else
                                    {
                                        sectionName = line.Substring(1);
                                    }

                                    if (!this.sections.TryGetValue(sectionName, out dictSection))
                                    {
                                        dictSection = new Dictionary<string, string>();

                                        this.sections.Add(sectionName, dictSection);
                                    }
                                }
                                else if (dictSection != null)
                                {
                                    int separator = line.IndexOf('=');

                                    if (separator > 0)
                                    {
                                        String key = line.Substring(0, separator);

                                        String value;

                                        if (separator < line.Length)
                                            value = line.Substring(separator + 1);
                                        else
                                            value = String.Empty;

                                        dictSection[key] = value;
                                    }
                                }
                            }
                        }
                    }

                    this.isLoaded = true;

                    if (this.watchFile && this.watcher == null)
                    {
                        this.watcher = new System.IO.FileSystemWatcher(
                            Path.GetDirectoryName(Path.GetFullPath(this.iniPath)),
                            Path.GetFileName(this.iniPath));

                        this.watcher.Changed +=
                            new System.IO.FileSystemEventHandler(this.OnFileChanged);

                        this.watcher.EnableRaisingEvents = true;
                    }
                }

                this.isLoaded = true;
            }
        }

        private void Save()
        {
            if (this.isLoaded)
            {
                bool wasWatching = false;

                if (this.watcher != null)
                {
                    wasWatching = this.watcher.EnableRaisingEvents;

                    this.watcher.EnableRaisingEvents = false;
                }

                try
                {

                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(
                        System.IO.File.Open(this.iniPath, System.IO.FileMode.Create,
                            System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read)))
                    {
                        foreach (KeyValuePair<String, Dictionary<String, String>> section in this.sections)
                        {
                            sw.WriteLine(String.Format("[{0}]", section.Key));

                            foreach (KeyValuePair<String, String> entry in section.Value)
                            {
                                sw.Write(entry.Key);
                                sw.Write('=');
                                sw.WriteLine(entry.Value);
                            }

                            sw.WriteLine();
                        }
                    }
                }
                finally
                {
                    if (this.watcher != null) this.watcher.EnableRaisingEvents = wasWatching;

                    this.isLoaded = true;
                }
            }
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            this.isLoaded = false;
        }

        public static void ConvertToUnicode(string path)
        {
            if (OperatingSystemInfo.IsWindowsOS)
            {
                if (File.Exists(path))
                {
                    using (FileStream fileStream = new FileStream(path, FileMode.Open,
                        FileAccess.ReadWrite, FileShare.Read))
                    {
                        StreamReader streamReader = new StreamReader(fileStream, true);

                        streamReader.Peek();
                        Encoding currentEncoding = streamReader.CurrentEncoding;
                        if ((currentEncoding.IsSingleByte ||
                            currentEncoding == Encoding.UTF8 ||
                            currentEncoding == Encoding.Default))
                        {
                            string text = streamReader.ReadToEnd();

                            fileStream.Position = 0L;

                            fileStream.SetLength(0L);

                            StreamWriter streamWriter =
                                new StreamWriter(fileStream, Encoding.Unicode);

                            streamWriter.Write(text);

                            streamWriter.Flush();
                        }
                    }
                }
            }
        }

        public string FilePath
        {
            get
            {
                return this.iniPath;
            }
        }

        private void SetDefaultPath()
        {
            this.iniPath = Path.ChangeExtension(
                ZALRELIN.Common.SimpleApplication.ExecutablePath, ".ini");
        }

        public string GetString(string sectionName, string key, string defaultValue)
        {
            this.Load();

            String result = defaultValue;

            Dictionary<String, String> section;

            if (this.sections.TryGetValue(sectionName, out section))
            {
                section.TryGetValue(key, out result);
            }

            if (String.IsNullOrEmpty(result)) result = defaultValue;

            return result;
        }

        public bool GetBoolean(string sectionName, string key, bool defaultValue)
        {
            String entryValue = this.GetString(sectionName, key, (string)null);

            if (String.IsNullOrEmpty(entryValue))
                return defaultValue;
            else
            {
                Boolean result = defaultValue;

                Int32 intResult;

                if (Boolean.TryParse(entryValue, out Boolean parsed))
                    result = parsed;
                else if (Int32.TryParse(entryValue, out intResult))
                {
                    result = (intResult != 0);
                }

                return result;
            }
        }

        public int GetInt32(string sectionName, string key, int defaultValue)
        {
            String entryValue = this.GetString(sectionName, key, (string)null);

            if (String.IsNullOrEmpty(entryValue))
                return defaultValue;
            else
            {
                if (Int32.TryParse(entryValue,
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out Int32 value))
                    defaultValue = value;

                return defaultValue;
            }
        }

        public UInt64 GetUInt64(string sectionName, string key, UInt64 defaultValue)
        {
            String entryValue = this.GetString(sectionName, key, (string)null);

            if (String.IsNullOrEmpty(entryValue))
                return defaultValue;
            else
            {
                if (UInt64.TryParse(entryValue,
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out UInt64 value))
                    defaultValue = value;

                return defaultValue;
            }
        }

        public Single GetSingle(string sectionName, string key, Single defaultValue)
        {
            String entryValue = this.GetString(sectionName, key, (string)null);

            if (String.IsNullOrEmpty(entryValue))
                return defaultValue;
            else
            {
                if (Single.TryParse(entryValue, NumberStyles.Float,
                    CultureInfo.InvariantCulture, out Single invariant))
                    defaultValue = invariant;
                else
                {
                    Single fvalue;

                    if (Single.TryParse(entryValue, out fvalue))
                    {
                        defaultValue = fvalue;
                    }
                }

                return defaultValue;
            }
        }

        public DateTime GetDateTime(string sectionName, string key, DateTime defaultValue)
        {
            String entryValue = this.GetString(sectionName, key, (string)null);

            if (String.IsNullOrEmpty(entryValue))
                return defaultValue;
            else
            {
                if (DateTime.TryParse(entryValue, CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime invariant))
                    defaultValue = invariant;
                else
                {
                    DateTime dtvalue;

                    if (DateTime.TryParse(entryValue, out dtvalue))
                    {
                        defaultValue = dtvalue;
                    }
                }

                return defaultValue;
            }
        }

        public Dictionary<string, string> GetSection(string sectionName)
        {
            this.Load();

            Dictionary<string, string> section;

            this.sections.TryGetValue(sectionName, out section);

            return section;
        }

        public Dictionary<string, string> GetReversedSection(string sectionName)
        {
            this.Load();

            Dictionary<string, string> section;

            this.sections.TryGetValue(sectionName, out section);

            Dictionary<string, string> reversedSection =
                new Dictionary<string, string>();

            if (section != null)
            {
                foreach (KeyValuePair<String, String> entry in section)
                {
                    if (entry.Value != null)
                        reversedSection[entry.Value] = entry.Key;
                }
            }

            return reversedSection;
        }

        public string[] GetKeys(string sectionName)
        {
            this.Load();

            Dictionary<string, string> section;

            this.sections.TryGetValue(sectionName, out section);

            if (section != null)
                return new List<string>(section.Keys).ToArray();
            else
                return new string[0];
        }

        public string[] GetValues(string sectionName)
        {
            this.Load();

            Dictionary<string, string> section;

            this.sections.TryGetValue(sectionName, out section);

            if (section != null)
                return new List<string>(section.Values).ToArray();
            else
                return new string[0];
        }

        public void SetValue(string sectionName, string key, string value)
        {
            this.Load();

            bool changed = false;

            Dictionary<string, string> section;

            if (!this.sections.TryGetValue(sectionName, out section))
            {
                section = new Dictionary<string, string>();
                this.sections.Add(sectionName, section);
                changed = true;
            }

            String entryValue;

            if (section.TryGetValue(key, out entryValue))
            {
                if (value != entryValue)
                {
                    section[key] = value;

                    changed = true;
                }
            }
            else
            {
                section.Add(key, value);

                changed = true;
            }

            if (changed) this.Save();
        }

        public void SetValue(string sectionName, string key, bool value)
        {
            this.SetValue(sectionName, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetValue(string sectionName, string key, int value)
        {
            this.SetValue(sectionName, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetValue(string sectionName, string key, DateTime value)
        {
            this.SetValue(sectionName, key, value.ToString("M/d/yyyy HH:mm:ss",CultureInfo.InvariantCulture));
        }

        public void SetValue(string sectionName, string key, Single value)
        {
            this.SetValue(sectionName, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void ClearSection(string sectionName)
        {
            this.Load();

            bool changed = false;

            Dictionary<string, string> section;

            if (this.sections.TryGetValue(sectionName, out section))
            {
                section.Clear();

                changed = true;
            }
            else
            {
                section = new Dictionary<string, string>();

                this.sections.Add(sectionName, section);

                changed = true;
            }

            if (changed) this.Save();
        }

        public void SetSection(string sectionName, Dictionary<string, string> entries)
        {
            this.Load();

            this.sections[sectionName] = entries;

            this.Save();
        }

        public void RemoveSection(string sectionName)
        {
            this.Load();

            bool changed = false;

            Dictionary<string, string> section;

            if (this.sections.TryGetValue(sectionName, out section))
            {
                this.sections.Remove(sectionName);

                changed = true;
            }

            if (changed) this.Save();
        }

        public void RemoveKey(string sectionName, string key)
        {
            this.Load();

            bool changed = false;

            Dictionary<string, string> section;

            if (!this.sections.TryGetValue(sectionName, out section))
            {
                section = new Dictionary<string, string>();
                this.sections.Add(sectionName, section);
                changed = true;
            }

            if (section.ContainsKey(key))
            {
                section.Remove(key);

                changed = true;
            }

            if (changed) this.Save();
        }

        public static string ReadValue(string path, string sectionName, string key)
        {
            using (IniFile ini = new IniFile(path, false))
            {
                return ini.GetString(sectionName, key, String.Empty);
            }
        }
    }
}
