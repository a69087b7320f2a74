/*
 * Reads and writes line-based text files and binary-serialized objects, all at paths relative to
 * Application.persistentDataPath. Reads tolerate a missing file: text reads return an empty list,
 * and binary loads leave the caller's object untouched. Binary saves create the file or replace
 * it, while text writes can instead append.
 */
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class FileIO : MonoBehaviour
{
    public static List<string> ReadTextFile(string filePath)
    {
        string filePathTemp = Application.persistentDataPath + "/" + filePath;
        List<string> listLine = new List<string>();
        if (File.Exists(filePathTemp))
        {
            Debug.Log("ReadTextFile:: path = " + filePathTemp);
            string lineTemp = string.Empty;
            StreamReader fileReader = new StreamReader(filePathTemp);
            while ((lineTemp = fileReader.ReadLine()) != null)
            {
                listLine.Add(lineTemp);
            }
            fileReader.Close();
        }
        return listLine;
    }

    public static bool WriteTextFile(string filePath, List<string> content, bool append)
    {
        bool isSuccess = false;
        string filePathTemp = Application.persistentDataPath + "/" + filePath;

        Debug.Log("WriteTextFile => url : " + filePathTemp);
        // When append is true, lines go after the existing content; when false, they replace the
        // file. Any I/O exception propagates, so the method returns true whenever it returns.
        using (var fileStream = new StreamWriter(filePathTemp, append))
        {
            foreach (string line in content)
            {
                fileStream.WriteLine(line);
            }
            fileStream.Flush();
            fileStream.Close();
            isSuccess = true;
        }
        return isSuccess;
    }

    #region BINARY

    public static void LoadFromFile<T>(ref T obj, string filePath)
    {
        string filePathTemp = Application.persistentDataPath + "/" + filePath;
        // obj is passed by ref so it keeps its prior value when the file is absent, and the cast
        // throws if the stored object is not a T.
        if (File.Exists(filePathTemp))
        {
            Debug.Log("LoadFromFile => url : " + filePathTemp);
            BinaryFormatter serializeHelper = new BinaryFormatter();
            using FileStream file = File.Open(filePathTemp, FileMode.Open);
            obj = (T) serializeHelper.Deserialize(file);
            file.Close();
        }
        else
        {
            Debug.Log("File not found : " + filePath);
        }
    }

    public static bool SaveToFile<T>(T obj, string filePath)
    {
        bool isSuccess = false;
        string filePathTemp = Application.persistentDataPath + "/" + filePath;
        // IsSerializable is checked on the runtime type, not on T, so a non-serializable object
        // writes nothing and returns false. FileMode.Create truncates any existing file.
        if (obj.GetType().IsSerializable)
        {
            BinaryFormatter serializeHelper = new BinaryFormatter();
            using FileStream file = File.Open(filePathTemp, FileMode.Create);
            serializeHelper.Serialize(file, obj);
            file.Flush();
            file.Close();
            isSuccess = true;
        }
        return isSuccess;
    }
    #endregion
}
