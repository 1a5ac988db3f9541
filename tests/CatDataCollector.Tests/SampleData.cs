using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using CatCommon.CatRegistry;
using Microsoft.Win32;

namespace CatDataCollector.Tests
{
    /// <summary>
    /// Each test works on its own copy of the sample data folder, with the settings at their
    /// defaults and pointed at the copy; the user's settings are put back afterwards.
    /// </summary>
    public abstract class SampleData : IDisposable
    {
        protected readonly string Folder;
        private readonly Dictionary<string, object> savedSettings = new Dictionary<string, object>();
        private readonly List<IDisposable> forms = new List<IDisposable>();

        protected SampleData()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CatRegistry.KeyName))
            {
                foreach (string name in key.GetValueNames())
                {
                    savedSettings[name] = key.GetValue(name);
                }
            }
            Registry.CurrentUser.DeleteSubKeyTree(CatRegistry.KeyName, false);

            Folder = Path.Combine(Path.GetTempPath(), "catdata-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            foreach (string file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(SampleData).Assembly.Location), "Data")))
            {
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            }
            CatRegistry.Instance.SetValue("DataFolder", Folder);
            CatRegistry.Instance.SetTimeZone(Zone("Europe/London"));
            DataCollectionData.DataCollectionData.Instance.ReadXML();
        }

        public void Dispose()
        {
            forms.ForEach(form => form.Dispose());
            Registry.CurrentUser.DeleteSubKeyTree(CatRegistry.KeyName, false);
            foreach (KeyValuePair<string, object> setting in savedSettings)
            {
                CatRegistry.Instance.SetValue(setting.Key, Convert.ToString(setting.Value));
            }
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// The main window as Program starts it: shown, so that it loads the saved selection.
        /// </summary>
        protected CatDataForm Start()
        {
            CatDataForm form = new CatDataForm();
            forms.Add(form);
            form.Show();
            return form;
        }

        protected static string Zone(string id)
        {
            return TimeZoneInfo.FindSystemTimeZoneById(id).DisplayName;
        }

        protected static DataTable Table
        {
            get { return CatDataTable.CatDataTable.Instance.mDataTable; }
        }

        /// <summary>
        /// The grid's cell of a column (named by its string table placeholder) in the row of a unit
        /// and shown time.
        /// </summary>
        protected static object Cell(string serial, string time, string column)
        {
            return Table.Select(string.Format("[16526] = '{0}' AND [11218] = '{1}'", serial, time)).Single()[column];
        }

        protected static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        protected static void Set(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
        }

        protected static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
        }
    }
}
