/*
 * Keeps a lazily created single manager that stores one main data object as a binary-serialized
 * file and up to ten Fungus save-history slots as JSON files under the application's persistent
 * data path. The first read of Instance builds the paths, makes sure the folder exists, and loads
 * the main file and every slot file into an in-memory list. Checks such as SaveDataExist read that
 * list, not the disk. SaveSlot copies the current Fungus save history into one list entry and
 * writes that slot to disk. It then copies the global flowchart's variable values into the main
 * data's universal variables and rewrites the main file. Loading a slot into the game goes through
 * Fungus by key, not through the list.
 */
using Fungus;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class AsftuSaveManager
{
    /// <summary>
    /// Created on the first read of Instance and replaced only by InitNewInstance.
    /// </summary>
    private static AsftuSaveManager instance;

    private bool hasInitialized;

    public const int MAX_SAVE_SLOT = 10;
    public const int AUTO_SAVE_SLOT_INDEX = 0;

    public AsftuSaveData mainData;
    /// <summary>
    /// A fixed-size list pre-filled with MAX_SAVE_SLOT nulls, so indexes 0 to 9 can be assigned
    /// directly; a null entry means the slot has no save. An index outside that range throws
    /// ArgumentOutOfRangeException in every method here that takes one.
    /// </summary>
    private List<FungusSaveData> fungusSaveDataList = new List<FungusSaveData>(new FungusSaveData[MAX_SAVE_SLOT]);

    public bool dataLoaded = false;

    string mountName = "Space";
    string mainDataName = "MainData";
    string slotDataName = "Slot";
    string fileExtension = ".sav";
    
    private string mainFilePath;
    /// <summary>
    /// Slot file path without index or extension; slot 3 becomes "&lt;persistent
    /// path&gt;/Slot3.sav" once AddFileExtension is applied.
    /// </summary>
    private string prefixSlotPath;

    private const int saveDataVersion = 1;
    private const int saveDataSize = 32768;

    private int counter;
    
    public static AsftuSaveManager Instance {
        get {
            if (instance == null) {
                InitNewInstance();
            }
            return instance;
        }
    }

    /// <summary>
    /// Calling this again discards the current instance and rereads every file from disk, so
    /// in-memory changes that were not written are lost.
    /// </summary>
    public static void InitNewInstance()
    {
        instance = new AsftuSaveManager();
        instance.Init();
        instance.LoadMainData();
    }

    /// <summary>
    /// The guard only stops repeated calls on the same instance; each new instance computes its
    /// paths again.
    /// </summary>
    void Init()
    {
        if (hasInitialized)
        {
            return;
        }

        string savePath = Application.persistentDataPath;

        mainFilePath = AddFileExtension(System.IO.Path.Combine(savePath, mainDataName));
        prefixSlotPath = System.IO.Path.Combine(savePath, slotDataName);

        if (!Directory.Exists(savePath))
        {
            Directory.CreateDirectory(savePath);
        }

        hasInitialized = true;
    }
    
    public void SaveMainData()
    {
        // Both version stamps are refreshed on every save so that CheckVersion can compare them on
        // the next load.
        mainData.version = Application.version;
        mainData.saveDataVersion = AsftuSaveData.SAVE_DATA_VERSION;
        
        BinaryFormatter formatter = new BinaryFormatter();
        
        //Create (or Truncate) File
        FileStream file = File.Create(mainFilePath);

        //Write bytes to file
        formatter.Serialize(file, mainData);
        file.Close();
    }

    public void SaveSlot(int index)
    {
        SaveManager saveManager = FungusManager.Instance.SaveManager;
        // Nothing is written when Fungus reports no save point or the history serializes to an
        // empty string.
        if (saveManager.CheckIfThereIsSavePoint())
        {
            SaveHistory saveHistory = saveManager.GetSaveHistory();
            string saveHistoryJson = JsonUtility.ToJson(saveHistory, false);

            if (!string.IsNullOrEmpty(saveHistoryJson))
            {
                // The key "save_data" + index must match the key LoadSlot passes to the Fungus
                // SaveManager; GetFungusSaveDataWithKey and DeleteFungusSaveData search by this
                // same key.
                FungusSaveData fungusSaveData = new FungusSaveData("save_data" + index);
                fungusSaveData.saveHistory = SaveHistory.Duplicate(saveHistory);

                fungusSaveDataList[index] = fungusSaveData;

                SaveSlotToDisk(index);

                // Each universal variable takes the ToString of the global flowchart variable with
                // the same key, so the main file written next holds the values current at the time
                // of this save.
                foreach (StringVar stringVar in AsftuSaveManager.Instance.mainData.UniversalVariables)
                {
                    Variable universalVariable = GlobalFlowchart.GetFlowchart().GetVariable(stringVar.Key);
                    stringVar.Value = universalVariable.GetValue().ToString();
                }

                SaveMainData();
            }
        }
    }
    
    public void SaveSlotToDisk(int index)
    {
        string finalPath = AddFileExtension(prefixSlotPath + index);
        string data = JsonUtility.ToJson(fungusSaveDataList[index]);
        
        StreamWriter writer = new StreamWriter(finalPath);
        writer.Write(data);
        writer.Close();
    }

    /// <summary>
    /// Clears the list entry and removes the file; File.Delete does not throw when the file is
    /// simply absent.
    /// </summary>
    public void DeleteSlot(int index)
    {
        fungusSaveDataList[index] = null;
        File.Delete(AddFileExtension(prefixSlotPath + index));
    }
    
    public void LoadMainData()
    {
        if (File.Exists(mainFilePath))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new MainDataBinder();
            FileStream file = File.Open(mainFilePath, FileMode.Open);

            // Any deserialization failure, including a type rejected by MainDataBinder, is
            // swallowed. On a fresh instance mainData is still null afterwards, so the check below
            // replaces it with defaults.
            try
            {
                mainData = (AsftuSaveData)formatter.Deserialize(file);
            }
            catch
            {
            }

            file.Close();
        }

        if (mainData == null)
        {
            mainData = new AsftuSaveData();
        }
        
        // Runs on both loaded and newly created data, before the slot files are read.
        mainData.CheckVersion();

        LoadInternalSlots();
    }

    private void LoadInternalSlots()
    {
        for (int index = 0; index < MAX_SAVE_SLOT; ++index)
        {
            LoadInternalSlot(index);
        }
    }

    /// <summary>
    /// A missing file or a read or parse failure leaves the entry null, so every slot is
    /// overwritten on each load instead of keeping an earlier value.
    /// </summary>
    private void LoadInternalSlot(int index)
    {
        string finalPath = AddFileExtension(prefixSlotPath + index);
        FungusSaveData saveData = null;

        if (File.Exists(finalPath))
        {
            try
            {
                StreamReader reader = new StreamReader(finalPath);
                string json = reader.ReadToEnd();
                reader.Close();

                saveData = JsonUtility.FromJson<FungusSaveData>(json);
            }
            catch
            {
            }
        }

        fungusSaveDataList[index] = saveData;
    }

    /// <summary>
    /// Only asks Fungus to load by key; it neither reads fungusSaveDataList nor checks
    /// SaveDataExist first.
    /// </summary>
    public void LoadSlot(int index)
    {
        SaveManager saveManager = FungusManager.Instance.SaveManager;
        saveManager.Load("save_data" + index);
    }

    public bool CheckIfAnySaveDataExist()
    {
        for (int i = 0; i < fungusSaveDataList.Count; ++i)
        {
            if (fungusSaveDataList[i] != null)
                return true;
        }
        
        return false;
    }

    public bool SaveDataExist(int slot)
    {
        return fungusSaveDataList[slot] != null;
    }

    public FungusSaveData GetFungusSaveDataFromSlot(int index)
    {
        return fungusSaveDataList[index];
    }

    /// <summary>
    /// Searches from the last slot down, so if two entries share a key, the higher index is
    /// returned.
    /// </summary>
    public FungusSaveData GetFungusSaveDataWithKey(string key)
    {
        for (int i = fungusSaveDataList.Count - 1; i >= 0; --i)
        {
            FungusSaveData fungusSaveData = fungusSaveDataList[i];
            if (fungusSaveData != null && fungusSaveData.Key == key)
                return fungusSaveData;
        }
        
        return null;
    }
    
    /// <summary>
    /// Clears only the first match found from the top, and only in memory; unlike DeleteSlot it
    /// leaves the slot file on disk.
    /// </summary>
    public void DeleteFungusSaveData(string key)
    {
        for (int i = fungusSaveDataList.Count - 1; i >= 0; --i)
        {
            if (fungusSaveDataList[i] != null && fungusSaveDataList[i].Key == key)
            {
                fungusSaveDataList[i] = null;
                break;
            }
        }
    }

    private string AddFileExtension(string path)
    {
        return path + fileExtension;
    }

    /// <summary>
    /// The main data file holds only these types; any other type named in it fails the load.
    /// </summary>
    private class MainDataBinder : SerializationBinder
    {
        private static readonly Type[] mainDataTypes = { typeof(AsftuSaveData), typeof(List<StringVar>), typeof(StringVar), typeof(List<string>) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Resolves the type from the names recorded in the stream. A name that does not
            // resolve gives null, which Array.IndexOf does not find in the list, so it throws as
            // well.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (Array.IndexOf(mainDataTypes, type) < 0)
                throw new SerializationException("Unexpected type in main data: " + typeName);
            return type;
        }
    }
}
