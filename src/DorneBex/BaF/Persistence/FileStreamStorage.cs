/*
 * Keeps bool, float, int and string values by key in memory and mirrors them to a binary file
 * under Application.persistentDataPath. The constructor loads the file once; the getters read only
 * the in-memory dictionaries, and each Store call updates one dictionary and then rewrites the
 * whole file. Writing goes to a temporary file that afterwards replaces the old one, so the
 * previous save stays intact if writing throws. ReadSaveGame and WriteSaveGame define a single
 * format and must keep the same field order.
 */
namespace DorneBex.BaF.Persistence
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using UnityEngine;

    public class FileStreamStorage : IStorage
    {
        /// <summary>
        /// In-memory save contents, one dictionary per value type. The dictionaries are separate,
        /// so one identifier can hold an int and a string at the same time.
        /// </summary>
        [Serializable]
        private class SaveGame
        {
            public Dictionary<string, bool> m_BoolDict = new Dictionary<string, bool>();
            public Dictionary<string, float> m_FloatDict = new Dictionary<string, float>();
            public Dictionary<string, int> m_IntDict = new Dictionary<string, int>();
            public Dictionary<string, string> m_StringDict = new Dictionary<string, string>();
        }

        /// <summary>
        /// Written first and checked first on load; a file starting with anything else is rejected.
        /// A change to the layout needs a new header so older files are refused rather than
        /// misread.
        /// </summary>
        private const string SaveFormatHeader = "SaveGame.v1";

        private SaveGame m_SaveGame;
        private string m_SavePath;

        public FileStreamStorage()
        {
            m_SavePath = Application.persistentDataPath + "/SaveGame.dat";
            m_SaveGame = LoadSaveGame();
            // A missing, unreadable or wrongly headed file yields null here, so the storage starts
            // empty, and the next Store overwrites the old file.
            if (m_SaveGame == null)
                m_SaveGame = new SaveGame();
        }

        /// <summary>
        /// Logs and returns null when the file does not exist, when the header check throws
        /// SerializationException, or when reading throws an IOException, which includes a file cut
        /// short (EndOfStreamException derives from IOException). The finally block closes the
        /// stream in each of these cases.
        /// </summary>
        private SaveGame LoadSaveGame()
        {
            if (File.Exists(m_SavePath))
            {
                FileStream fileStream = new FileStream(m_SavePath, FileMode.Open);
                try
                {
                    BinaryReader reader = new BinaryReader(fileStream);
                    return ReadSaveGame(reader);
                }
                catch (SerializationException e)
                {
                    Debug.LogError("ERROR: Failed to load highscores! " + e.Message);
                    return null;
                }
                catch (IOException e)
                {
                    Debug.LogError("ERROR: Failed to load highscores! " + e.Message);
                    return null;
                }
                finally
                {
                    fileStream.Close();
                }
            }
            else
            {
                Debug.LogError("ERROR: Failed to load highscores! File not exists");
            }

            return null;
        }

        private void SaveSaveGame()
        {
            // The full save is written next to the real one first; the real file is only swapped
            // out after this write has succeeded.
            string tempPath = m_SavePath + ".tmp";
            FileStream fileStream = new FileStream(tempPath, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(fileStream);
            try
            {
                WriteSaveGame(writer, m_SaveGame);
                writer.Flush();
            }
            catch (IOException e)
            {
                Debug.LogError("Failed to save highscores! " + e.Message);
                // Rethrown after logging, so Store callers see the failure. The temporary file is
                // closed, and the real save is left untouched.
                throw;
            }
            finally
            {
                fileStream.Close();
            }

            // File.Replace needs an existing destination, so the first save moves the temporary
            // file into place instead.
            if (File.Exists(m_SavePath))
                File.Replace(tempPath, m_SavePath, null);
            else
                File.Move(tempPath, m_SavePath);
        }

        /// <summary>
        /// Layout: the header string, then four sections in the order bool, float, int, string.
        /// Each section is an Int32 count followed by that many key/value pairs, and strings use
        /// the length-prefixed BinaryWriter form. A key repeated inside a section keeps its last
        /// value.
        /// </summary>
        private static SaveGame ReadSaveGame(BinaryReader in_Reader)
        {
            if (in_Reader.ReadString() != SaveFormatHeader)
                throw new SerializationException("Unknown save game format.");

            SaveGame saveGame = new SaveGame();

            int count = in_Reader.ReadInt32();
            for (int iIndex = 0; iIndex < count; ++iIndex)
            {
                string key = in_Reader.ReadString();
                saveGame.m_BoolDict[key] = in_Reader.ReadBoolean();
            }

            count = in_Reader.ReadInt32();
            for (int iIndex = 0; iIndex < count; ++iIndex)
            {
                string key = in_Reader.ReadString();
                saveGame.m_FloatDict[key] = in_Reader.ReadSingle();
            }

            count = in_Reader.ReadInt32();
            for (int iIndex = 0; iIndex < count; ++iIndex)
            {
                string key = in_Reader.ReadString();
                saveGame.m_IntDict[key] = in_Reader.ReadInt32();
            }

            count = in_Reader.ReadInt32();
            for (int iIndex = 0; iIndex < count; ++iIndex)
            {
                string key = in_Reader.ReadString();
                // A flag precedes each string value so that a null value survives the round trip;
                // BinaryWriter.Write(string) does not accept null.
                bool hasValue = in_Reader.ReadBoolean();
                saveGame.m_StringDict[key] = hasValue ? in_Reader.ReadString() : null;
            }

            return saveGame;
        }

        /// <summary>
        /// Mirror of ReadSaveGame: any change here needs the same change there, in the same order.
        /// </summary>
        private static void WriteSaveGame(BinaryWriter in_Writer, SaveGame in_SaveGame)
        {
            in_Writer.Write(SaveFormatHeader);

            in_Writer.Write(in_SaveGame.m_BoolDict.Count);
            foreach (KeyValuePair<string, bool> iEntry in in_SaveGame.m_BoolDict)
            {
                in_Writer.Write(iEntry.Key);
                in_Writer.Write(iEntry.Value);
            }

            in_Writer.Write(in_SaveGame.m_FloatDict.Count);
            foreach (KeyValuePair<string, float> iEntry in in_SaveGame.m_FloatDict)
            {
                in_Writer.Write(iEntry.Key);
                in_Writer.Write(iEntry.Value);
            }

            in_Writer.Write(in_SaveGame.m_IntDict.Count);
            foreach (KeyValuePair<string, int> iEntry in in_SaveGame.m_IntDict)
            {
                in_Writer.Write(iEntry.Key);
                in_Writer.Write(iEntry.Value);
            }

            in_Writer.Write(in_SaveGame.m_StringDict.Count);
            foreach (KeyValuePair<string, string> iEntry in in_SaveGame.m_StringDict)
            {
                in_Writer.Write(iEntry.Key);
                in_Writer.Write(iEntry.Value != null);
                if (iEntry.Value != null)
                    in_Writer.Write(iEntry.Value);
            }
        }

        /// <summary>
        /// Getters never touch the file. An unknown identifier gives the type's default: false
        /// here, and 0 for GetFloat and GetInt.
        /// </summary>
        public bool GetBool(string in_Identifier)
        {
            bool result = false;
            if (m_SaveGame.m_BoolDict.TryGetValue(in_Identifier, out result))
                return result;

            return false;
        }

        public float GetFloat(string in_Identifier)
        {
            float result = 0.0f;
            if (m_SaveGame.m_FloatDict.TryGetValue(in_Identifier, out result))
                return result;

            return 0.0f;
        }

        public int GetInt(string in_Identifier)
        {
            int result = 0;
            if (m_SaveGame.m_IntDict.TryGetValue(in_Identifier, out result))
                return result;

            return 0;
        }

        /// <summary>
        /// A key stored with null returns null, while an unknown key returns string.Empty.
        /// </summary>
        public string GetString(string in_Identifier)
        {
            string result = null;
            if (m_SaveGame.m_StringDict.TryGetValue(in_Identifier, out result))
                return result;

            return string.Empty;
        }

        /// <summary>
        /// Each Store rewrites the whole file synchronously, so setting several values costs one
        /// full write per call. An IOException from the write propagates after the value has
        /// already changed in memory.
        /// </summary>
        public void Store(string in_Identifier, float in_Value)
        {
            m_SaveGame.m_FloatDict[in_Identifier] = in_Value;
            SaveSaveGame();
        }

        public void Store(string in_Identifier, string in_Value)
        {
            m_SaveGame.m_StringDict[in_Identifier] = in_Value;
            SaveSaveGame();
        }

        public void Store(string in_Identifier, int in_Value)
        {
            m_SaveGame.m_IntDict[in_Identifier] = in_Value;
            SaveSaveGame();
        }

        public void Store(string in_Identifier, bool in_Value)
        {
            m_SaveGame.m_BoolDict[in_Identifier] = in_Value;
            SaveSaveGame();
        }
    };
}
