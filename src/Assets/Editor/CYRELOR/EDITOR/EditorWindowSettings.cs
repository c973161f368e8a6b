/*
 * A ScriptableObject asset that stores layout numbers for an editor window, per-field settings and
 * a list of FileSettings, and exposes them as lookup tables. Sizes and FieldSettings are both
 * filled from the same serialized settings array on every read. Dictionaries loads every
 * FileSettings from disk on first access and caches the result until Refresh clears it. Save
 * writes the files back, relative to the same Application.dataPath root used for loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CyreLor.EDITOR
{
    [System.Serializable]
    public class FieldSettings
    {
        [SerializeField] private string field = "";
        [SerializeField] private string hint = "";
        [SerializeField] private int size;
        [SerializeField] FieldType fieldType;
        [SerializeField] bool fullInfo = true;

        public FieldType FieldType
        {
            get => fieldType;
            set => fieldType = value;
        }

        public string Field => field;
        public int Size => size;
        public string Hint => hint;
        public bool FullInfo => fullInfo;

        public FieldSettings()
        {
        }
        /// <summary>
        /// The hint starts out equal to the field name, so a field built here shows its own name as
        /// its hint.
        /// </summary>
        public FieldSettings(string field, FieldType fieldType, int size)
        {
            this.field = field;
            this.hint = field;
            this.fieldType = fieldType;
            this.size = size;
        }
    }

    [CreateAssetMenu(menuName = "GDB/Editor Window")]
    public class EditorWindowSettings : ScriptableObject
    {
        [SerializeField] string referenceId = "";
        [SerializeField] string resourcePath = "SystemInstantiator/ReferenceContainer";
        [SerializeField] int height = 32;
        [SerializeField] int width = 256;
        [SerializeField] int offset = 8;
        [SerializeField] int startX = 16;
        [SerializeField] int symbolSize = 4;

        [SerializeField] string path = "EditorWindowSettings/units";
        [SerializeField] string title = "Units";
        [SerializeField] public string[] keys = new string[] { "items" };
        [SerializeField] ReferenceType type;
        [SerializeField] List<string> fields;
        [SerializeField] FieldSettings[] settings;
        [SerializeField] List<FileSettings> files;

        private Dictionary<string, int> sizes;
        private Dictionary<string, FieldSettings> fieldSettings;

        /// <summary>
        /// Every read writes each settings entry into the cached dictionary by Field, so edits to
        /// the array show up without a rebuild. When two entries share a Field, the later one wins.
        /// </summary>
        public Dictionary<string, int> Sizes
        {
            get
            {
                if (sizes == null)
                    sizes = new Dictionary<string, int>();
                if (settings != null)
                    foreach (FieldSettings value in settings)
                        sizes[value.Field] = value.Size;
                return sizes;
            }
        }
        /// <summary>
        /// Filled the same way as Sizes, from the same array, and with the same rule that the last
        /// entry for a duplicated Field wins.
        /// </summary>
        public Dictionary<string, FieldSettings> FieldSettings
        {
            get
            {
                if (fieldSettings == null)
                    fieldSettings = new Dictionary<string, FieldSettings>();
                if (settings != null)
                    foreach (FieldSettings value in settings)
                        fieldSettings[value.Field] = value;
                return fieldSettings;
            }
        }

        public string Title => title;
        public string Path => path;
        public string[] Keys => keys;
        public List<string> Fields { get => fields; set => fields = value; }

        public ReferenceType Type => type;

        public string ReferenceId => referenceId;
        public string ResourcePath => resourcePath;

        public int SymbolSize => symbolSize;

        private Dictionary<FileType, FileSettings> dictionaries;
        /// <summary>
        /// Built only once, on the first read. Each FileSettings is loaded from
        /// Application.dataPath and keyed by its Type, so a repeated Type keeps the last file in
        /// the list.
        /// </summary>
        public Dictionary<FileType, FileSettings> Dictionaries
        {
            get
            {
                if(dictionaries == null)
                {
                    dictionaries = new Dictionary<FileType, FileSettings>();
                    for (int i = 0; i < Files.Count; i++)
                    {
                        files[i].Load(Application.dataPath);
                        dictionaries[files[i].Type] = files[i];
                    }
                }
                return dictionaries;
            }
        }

        public int StartX => startX;
        public int Offset => offset;

        public int Width => width;
        public int Height => height;

        public List<FileSettings> Files => files;

        /// <summary>
        /// Dropping the cache makes the next Dictionaries read load every file from disk again.
        /// </summary>
        public void Refresh()
        {
            this.dictionaries = null;
        }
        /// <summary>
        /// Writes each file under Application.dataPath, the same root that Dictionaries loads from.
        /// </summary>
        public void Save()
        {
            for (int i = 0; i < files.Count; i++)
                files[i].Save(Application.dataPath);
        }
    }
}
